/*
 * Tracks a three-button sequence. Start uses the object's name to mark which button this object
 * is, and Update checks every frame whether that button's step can be taken. Each step sets a
 * progress flag on this same component. The second step needs FirstCorrectButton and the third
 * needs both earlier flags, so the flags have to be set in order.
 */
using UnityEngine;


public class ButtonPuzzle : MonoBehaviour
{
    public bool IsCorrectButton;
    public bool IsCorrectButton2;
    public bool IsCorrectButton3;

    public bool FirstCorrectButton;
    public bool SecondCorrectButton;
    public bool ThirdCorrectButton;
    // Start is called before the first frame update
    void Start()
    {
        if(gameObject.name =="CorrectButton1")
        {
            IsCorrectButton =true;
        }
        else if(gameObject.name =="CorrectButton2")
        {
             IsCorrectButton2 = true; 
        }
        else if (gameObject.name =="CorrectButton3")
        {
            IsCorrectButton3 = true; 
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (IsCorrectButton)
        {
            FirstButtonPressed();
        }
        if(IsCorrectButton2)
        {
            SecondButtonPressed();
        }

         if (IsCorrectButton3)
        {
            ThirdButtonPressed();
        }
    }


    /// <summary>
    /// Sets FirstCorrectButton, then clears IsCorrectButton so Update stops calling this method.
    /// </summary>
    void FirstButtonPressed()
    {
        if(IsCorrectButton)
        {
            FirstCorrectButton = true;
            IsCorrectButton = false;
        }
    }

     void SecondButtonPressed()
    {
        if(FirstCorrectButton)
        {
            SecondCorrectButton = true;
            IsCorrectButton2 = false;
        }
    }

    void ThirdButtonPressed()
    {
        if(FirstCorrectButton && SecondCorrectButton)
        {
            ThirdCorrectButton= true;
        }
    }


}
