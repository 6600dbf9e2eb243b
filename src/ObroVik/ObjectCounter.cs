/*
 * Displays the pool's total object count in a Text on the same GameObject, rewriting it only when
 * the count has changed since the last frame.
 */
using UnityEngine;
using UnityEngine.UI;
using ObroVik;

namespace ObroVik
{
    public class ObjectCounter : MonoBehaviour
    {
        private Text    txt;
        //--------------------------------------------------------------------------
        void Start()
        {
            txt = GetComponent<Text>();
        }

        //--------------------------------------------------------------------------
        private int _lastObjectCount;
        //--------------------------------------------------------------------------
        void Update()
        {
            // _lastObjectCount starts at 0, so a pool count of 0 leaves the text unchanged until
            // the count first moves.
            if( _lastObjectCount != SimplePool.totalObjects )
            {
                _lastObjectCount = SimplePool.totalObjects;
                txt.text = "objects: " + _lastObjectCount;
            }
        }
    }
}
