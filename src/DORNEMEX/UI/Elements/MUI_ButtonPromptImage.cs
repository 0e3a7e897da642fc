using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Elements
{
    public class MUI_ButtonPromptImage : MonoBehaviour
    {
        /// <summary>
        /// imageNum must be a valid index into the returned array. A null array leaves the current
        /// sprite as it is.
        /// </summary>
        public void SetImageNum(int imageNum)
        {
            Image myImage = GetComponent<Image>();

            // Get the array of correct sprites for this platform.
            Sprite[] correctSprites = DORNEMEXButtonPromptImageLibrary.GetButtonPromptImages();

            if (correctSprites != null)
            {
                if (myImage.sprite != correctSprites[imageNum])
                {
                    // Set the image if the control scheme doesn't match the sprite type.
                    myImage.sprite = correctSprites[imageNum];

                    // This forces the width to change, which forces the layout to adjust.
                    myImage.SetLayoutDirty();
                }
            }
        }
    }
}
