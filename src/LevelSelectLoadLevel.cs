/*
 * Relays a click on a level node to its LevelSelectButton, except when the press moved more than 5
 * world units as a drag or the purchase panel is open.
 */
using UnityEngine;

public class LevelSelectLoadLevel : MonoBehaviour 
{
    public LevelSelectButton button;

    //==================================================================================================================
    public void HandleClick()
    {
        Debug.Log("Button Press " + LevelDragRegion.Instance.distance_dragged + " IAPReveal.Instance.open" + IAPReveal.Instance.open);

        if ( LevelDragRegion.Instance.distance_dragged > 5f )
        {
            return;
        }
        if( IAPReveal.Instance.open )
        {
            return;
        }
        button.OnButtonClicked();
    }
    //==================================================================================================================
}       
