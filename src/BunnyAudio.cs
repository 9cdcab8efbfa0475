/*
 * Plays the jump sound only on the 2nd call to Play and then every 6th call after it: calls 2, 8,
 * 14 and so on.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BunnyAudio : GameAudio
{
    private const int SPACES_BETWEEN_SOUNDS = 6;

    private int spacesLeft = 2;

    public void Play(float delay = 0)
    {
        spacesLeft--;

        if (spacesLeft < 1)
        {
            base.Play(delay);
            spacesLeft = SPACES_BETWEEN_SOUNDS;
        }
    }
}
