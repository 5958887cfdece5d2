/*
 * Plays its assigned clip through AudioController when PlaySound is called.
 */
using UnityEngine;

public class Duck : MonoBehaviour
{
    public AudioClip sound;

    public void PlaySound()
    {
        AudioController.PlaySound( sound );
    }
}
