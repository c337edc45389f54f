/*
 * Each frame, shows or hides the attached Image based on GameManager.Stage and picks its sprite
 * from Language textures for stages 5 and 6.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MayorScript : MonoBehaviour
{
    public void Update()
    {
        int currentStage = GameManager.Stage; // accesses the currently active stage

        if (currentStage >= 5)
        {
            // At stage 5 with any other EndReason, the sprite is left as it was.
            if (currentStage == 5 && GameManager.EndReason == "CO2")
                GetComponent<Image>().sprite = Language.GetTexture(14);
            if (currentStage == 5 && GameManager.EndReason == "Protest")
                GetComponent<Image>().sprite = Language.GetTexture(13);
            if (currentStage == 6)
                GetComponent<Image>().sprite = Language.GetTexture(12);
            // Stage 7 hides the image again, so it shows at 5, 6 and 8 or above.
            GetComponent<Image>().enabled = true;
            if (currentStage == 7)
                GetComponent<Image>().enabled = false;
        }
        else
            GetComponent<Image>().enabled = false;
    }
}
