using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This class goes on any object that the gaze should reach. VREyeRaycaster calls its methods,
    // and each one raises its event for the scripts on the object.
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;             // Called when the gaze moves over this object
        public event Action OnOut;              // Called when the gaze leaves this object
        public event Action OnClick;            // Called when a click is detected whilst the gaze is over this object
        public event Action OnDoubleClick;      // Called when a double click is detected whilst the gaze is over this object
        public event Action OnUp;               // Called when the trigger is released whilst the gaze is over this object
        public event Action OnDown;             // Called when the trigger is pressed whilst the gaze is over this object


        public void Over()
        {
            if (OnOver != null)
                OnOver();
        }


        public void Out()
        {
            if (OnOut != null)
                OnOut();
        }


        public void Click()
        {
            if (OnClick != null)
                OnClick();
        }


        public void DoubleClick()
        {
            if (OnDoubleClick != null)
                OnDoubleClick();
        }


        public void Up()
        {
            if (OnUp != null)
                OnUp();
        }


        public void Down()
        {
            if (OnDown != null)
                OnDown();
        }
    }
}
