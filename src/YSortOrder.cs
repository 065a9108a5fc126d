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
            // Lower objects draw in front; the factor 1000 keeps order to 0.001 units, e.g. y 1.5
            // gives -1500.
            renderer.sortingOrder = -(int)(transform.position.y * 1000);
        }
    }
}
