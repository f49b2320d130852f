/*
 * Each interaction plays a click sound on the first child and moves the button to the next
 * PortalColours index. It swaps the button's second material to match and keeps
 * S_PM_SymbolPuzzleManager.correctColors in step with whether the button sits on its
 * correctColour.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_SymbolColour : MonoBehaviour
{
    public int color;
    public int correctColour;
    public bool active = true;
    public GameObject Button;
    bool done;
    public List<Material> Mats = new List<Material>() ;

    Material[] _materials;

    public void cycleColor()
    {
        AkSoundEngine.PostEvent("Play_ClickSoundOneShot", gameObject.transform.GetChild(0).gameObject);
        _materials = Button.GetComponent<Renderer>().materials;

        // Wraps after the last index: with four colours, 3 goes back to 0.
        if (color == PortalColours.PortalColors.Count - 1)
        {
            color = 0;
        }
        else
        {
            color++;
        }

        // Slot 1 shows the material of the colour just reached. Mats needs an entry for every
        // PortalColors index.
        _materials[1] = Mats[color];

        Button.GetComponent<Renderer>().materials = _materials;

        // done records that this button has counted itself, so leaving the correct colour gives
        // the point back. Both branches need a scene object named SymbolPuzzleManager.
        if (color == correctColour && active)
        {
            GameObject.Find("SymbolPuzzleManager").GetComponent<S_PM_SymbolPuzzleManager>().correctColors++;
            done = true;
        }
        else if (done)
        {
            GameObject.Find("SymbolPuzzleManager").GetComponent<S_PM_SymbolPuzzleManager>().correctColors--;
            done = false;
        }
       
    }

}
