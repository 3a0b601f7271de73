/*
 * A PanelController subclass with no members of its own; SaveAsWindow reads its curClick as the
 * share-scope choice.
 */
using UnityEngine;

public class ScopeController : PanelController 
{
}
