/*
 * Shows a localized message by setting the animator's Show flag and clears the flag ShowTime
 * seconds later. Callers use the static ShowMessage, which always goes through the one Shared
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows a message for ShowTime seconds.
/// </summary>
public class WarningPanel : MonoBehaviour
{
    public static WarningPanel Shared;
    public Text LabelMessage;
    public float ShowTime = 3f;

    private Animator _animator;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;

        _animator = transform.GetComponent<Animator>();
    }

    public static void ShowMessage(string key)
    {
        Shared.LabelMessage.text = LanguageLoader.GetString(key);
        Shared._animator.SetBool("Show", true);
        // Stopping the earlier hide coroutine first gives each new message its full ShowTime, so
        // an older timer cannot hide it early.
        Shared.StopAllCoroutines();
        Shared.StartCoroutine(Shared.HideMessage());
    }

    IEnumerator HideMessage()
    {
        yield return new WaitForSeconds(ShowTime);
        _animator.SetBool("Show", false);
    }
}
