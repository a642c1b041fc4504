/*
 * Sets the SlideUP trigger on this object's Animator when SlideUp is called.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public void SlideUp()
    {
        GetComponent<Animator>().SetTrigger("SlideUP");
    }
}
