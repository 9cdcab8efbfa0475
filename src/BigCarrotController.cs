using System.Collections;
using UnityEngine;

/// <summary>
/// This specific Carrot Controller contains all the logic for moving the small carrots
/// of the <b>Ten Small Carrot Power-Up</b> to the carrot counter of the UI. 
/// </summary>
public class BigCarrotController : Carrot
{
    private const float DELAY_TILL_CARROT_PARTICLE_GRAVITATION = 0.75f;
    private const float UI_ANIMATION_SPEED = 11.67f;
    
    [SerializeField] protected SpriteRenderer[] bigCarrotSprites;
    [SerializeField] protected ParticleSystem   smallCarrotParticleSystem;
    [SerializeField] protected ParticleSystem   confettiParticleSystem;

    private ParticleSystem.Particle[] smallCarrotParticles;
    
    public ParticleSystem ConfettiParticleSystem => confettiParticleSystem;
    
    public override void Reset()
    {
        foreach (SpriteRenderer sprite in bigCarrotSprites)
        {
            sprite.enabled = true;
        }
    }

    public override void OnCollected()
    {
        base.OnCollected();
        StartCoroutine(Burst());
    }
    
    private IEnumerator Burst()
    {
        foreach (SpriteRenderer sprite in bigCarrotSprites)
        {
            sprite.enabled = false;
        }

        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.BIGCARROT, 0f);
        smallCarrotParticleSystem.Play();
        confettiParticleSystem.Play();

        // Wait for a little so we can see the particles
        yield return new WaitForSeconds(DELAY_TILL_CARROT_PARTICLE_GRAVITATION);

        Vector3 target = UIManager.Instance.inGameUI.CarrotsCounterPosition;

        target.z = WorldManager.Instance.terrainContainer.transform.position.z;
        int numLiveParticles = 0;
        smallCarrotParticles = new ParticleSystem.Particle[10];
        numLiveParticles = smallCarrotParticleSystem.GetParticles(smallCarrotParticles);

        // Start coroutines for some duration of this Carrot's particles moving towards the end target
        for (int i = 0; i < numLiveParticles; i++)
        {
            smallCarrotParticles[i].velocity = Vector3.zero;
            StartCoroutine(GravitateToCarrotCounterCoroutine(i, 0.1f*i));
        }

        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.TENSMALLCARROTS, 0f);
    }

    private IEnumerator GravitateToCarrotCounterCoroutine(int particleIndex, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Calculate the carrot counter position
        Vector3 target = UIManager.Instance.inGameUI.CarrotsCounterPosition;
        if (GameManager.Instance.IsTutorialActive)
        {
            target += new Vector3(1f, 1f, 0f) * 200f;
        }

        target.z = WorldManager.Instance.terrainContainer.transform.position.z;

        Vector3 positionInScreenSpace = Camera.main.WorldToScreenPoint(smallCarrotParticles[particleIndex].position);

        // Keep moving the particle towards the carrot counter until close to destination
        while (!MathUtils.Are2DPointsAlmostEqual(positionInScreenSpace, target, 25, true))
        {
            positionInScreenSpace = Camera.main.WorldToScreenPoint(smallCarrotParticles[particleIndex].position);
            positionInScreenSpace =
                Vector3.Lerp(positionInScreenSpace, target, UI_ANIMATION_SPEED * Time.fixedDeltaTime);

            positionInScreenSpace.z = Mathf.Abs(CameraController.Instance.Transform.position.z -
                                                WorldManager.Instance.terrainContainer.transform.position.z);
            smallCarrotParticles[particleIndex].position = Camera.main.ScreenToWorldPoint(positionInScreenSpace);
            smallCarrotParticleSystem.SetParticles(smallCarrotParticles, 10);

            yield return new WaitForFixedUpdate();
        }

        // Small carrot is destroyed - now we add a small carrot to the carrot count
        PlayerDataManager.Instance.Carrots++;
        GameManager.Instance.carrotsCollected++;
        smallCarrotParticles[particleIndex].position = Vector3.up;

        // We need to preventing carrot counter text changes
        // if we're already recording a score in InGameUI
        if (InGameUIController.instance != null && !InGameUIController.instance.IsPopupActive)
        {
            UIManager.Instance.inGameUI.UpdateCarrotsText();
        }

        smallCarrotParticleSystem.SetParticles(smallCarrotParticles, 10);
    }
}
