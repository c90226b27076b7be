using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    //This is for ui objects that need to be parented to the canvas (unparented) and follow another object i.e the player
    public class UnparentAndFollow : MonoBehaviour
    {
        private Vector3 _offset;

        private Transform _parent;

        //When we start, we want to unparent and save the offset
        private void Start()
        {
            // A parent is required at start; the offset is taken in world space before detaching
            // so the follow position matches the starting layout.
            _parent = transform.parent;
            _offset = _parent.position - transform.position;
            RectTransform rt = GetComponent<RectTransform>();

            //If it's a ui element
            if (rt != null)
            {
                // Detaching keeps the world position, so there is no jump on the first frame.
                rt.SetParent(null, true);
            }
            else
            {
                transform.parent = null;
            }
        }

        /// <summary>
        /// Follows position only; the parent's rotation and scale are not tracked, and if the
        /// parent is destroyed this fails every frame.
        /// </summary>
        private void Update()
        {
            transform.position = _parent.position - _offset;
        }
    }
}
