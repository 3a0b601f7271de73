/*
 * At start, logs the result of searching obj's hierarchy for a descendant named Cube4, then logs
 * the stored target.
 */
using UnityEngine;


namespace aaaa
{
    public class Test : MonoBehaviour
    {

        public AnimationClip[] clips;

        public GameObject cube;
        public GameObject obj;

        private Transform target;
        void Start()
        {
            Debug.Log(FindSub(obj.transform, "Cube4"));
            Debug.Log("................" + target);
        }

        void Update()
        {
        }

        void LateUpdate()
        {

        }

        /// <summary>
        /// 递归查找子物体
        /// </summary>
        private Transform FindSub(Transform t, string subName)
        {
            // Depth-first search. A direct child with the name is stored in target and returned.
            // Otherwise, each child that has children is searched in turn; the nested call's
            // return value is dropped, so a deeper match reaches the caller only through the
            // target field, which the final return hands back (null if nothing was found).
            foreach (Transform item in t)
            {
                if (item.name == subName)
                {
                    Debug.Log("###");
                    target = item;
                    return item;
                }
                else
                {
                    if (item.childCount > 0)
                    {
                        FindSub(item, subName);
                    }
                }
            }
            Debug.Log("@@@@@@@@@@@@");
            return target;
        }
    }
}
