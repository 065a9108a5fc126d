using UnityEngine;

namespace Assets.Code
{
    public class YSortOrder : MonoBehaviour
    {
        void FixedUpdate()
        {  
            UpdateSortOrder ();
        }
    
        protected void UpdateSortOrder ()
        {
            // Lower objects draw in front; the factor 100 keeps order to 0.01 units within the
            // 16-bit order's reach of about 327 units, e.g. y 1.5 gives -150.
            renderer.sortingOrder = -(int)(transform.position.y * 100);
        }
    }
}
