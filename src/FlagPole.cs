/*
 * Shows a summit marker that pops up as a flag through its Animator, can swap to a numbered sign,
 * and is restored to a plain flag by Reset; the Animator is only fetched in Awake.
 */
using UnityEngine;

public class FlagPole : MonoBehaviour
{
    private Animator animator;
    private Transform transform;

    [SerializeField] private GameObject sign;
    [SerializeField] private GameObject signCanvas;
    [SerializeField] private GameObject flag;

    private void Awake()
    {
        CacheComponents();
    }

    private void CacheComponents()
    {
        // Unfurl, ConvertToSign and Reset all use this Animator, so it must be on the same object.
        animator = GetComponent<Animator>();
        transform = GetComponent<Transform>();
    }

    public void Unfurl()
    {
        gameObject.SetActive(true);
        animator.enabled = true;
        animator.SetTrigger("PopUp");
    }

    public void ConvertToSign(int mountainIndex)
    {
        animator.enabled = false;
        flag.SetActive(false);
        sign.SetActive(true);
        signCanvas.SetActive(true);
        // The shown number is one-based, so index 0 displays "1".
        signCanvas.GetComponentInChildren<UnityEngine.UI.Text>().text = ( mountainIndex + 1).ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void PositionAt(Vector3 position)
    {
        transform.position = position;
    }

    public void Reset()
    {
        // The Animator stays off until Unfurl enables it again.
        animator.enabled = false;
        flag.SetActive(true);
        sign.SetActive(false);
        signCanvas.SetActive(false);
    }
}
