using UnityEngine;

/// <summary>
/// Holds no state; the constructor does nothing.
/// </summary>
public class ProfileLine {

    public ProfileLine() { 
    
    }

   
}
