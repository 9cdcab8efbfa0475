using UnityEngine;

/// <summary>
/// The pooled small carrot: the bunny's touch collects it, and its value goes to the player's carrots at once.
/// </summary>
public class SmallCarrotController : Carrot
{
    // Taken again from the pool: collectable again.
    private void OnEnable()
    {
        Reset();
    }

    public override void OnCollected()
    {
        base.OnCollected();
        gameObject.SetActive(false);

        PlayerDataManager.Instance.Carrots += value;
        GameManager.Instance.carrotsCollected += value;

        if (InGameUIController.instance != null && !InGameUIController.instance.IsPopupActive)
        {
            UIManager.Instance.inGameUI.UpdateCarrotsText();
        }
    }
}
