/*
 * Turns Unity's 2D trigger callbacks on this object into static events.
 */
using System;
using UnityEngine;

namespace RenvoBex
{
    /// <summary>
    /// Reports this object's trigger contacts as (this object, the other object).
    /// </summary>
    public class CollisionReporter2D : MonoBehaviour
    {
        /// <summary>
        /// The events are static, so one subscriber hears every reporter and tells them apart by
        /// the first argument. The empty delegates let the events fire with no subscribers.
        /// </summary>
        public static event Action<GameObject, GameObject> TouchEnter2D = delegate { };
        public static event Action<GameObject, GameObject> TouchStay2D = delegate { };
        public static event Action<GameObject, GameObject> TouchExit2D = delegate { };

        void OnTriggerEnter2D(Collider2D other)
        {
            TouchEnter2D(gameObject, other.gameObject);
        }

        void OnTriggerStay2D(Collider2D other)
        {
            TouchStay2D(gameObject, other.gameObject);
        }

        void OnTriggerExit2D(Collider2D other)
        {
            TouchExit2D(gameObject, other.gameObject);
        }
    }
}
