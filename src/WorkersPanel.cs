/*
 * Keeps the workplace opened last and shows its workers as "count / MaxWorkers", while the
 * animator's Show flag opens and closes the panel. UpdateWorkersCount may be called from outside
 * and does nothing until a workplace has been opened.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the workers of the selected workplace against its MaxWorkers; its buttons call
/// WorkerManager.AddWorker and RemoveWorker.
/// </summary>
public class WorkersPanel : MonoBehaviour
{
    public static WorkersPanel Shared;
    public Text LabelWorkers;

    private Animator _animator;
    private Workplace _workplace;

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

    public void OpenPanel(Workplace workplace)
    {
        _workplace = workplace;
        UpdateWorkersCount();
        _animator.SetBool("Show", true);
    }

    /// <summary>
    /// The workplace is kept after closing, so UpdateWorkersCount still rewrites the label of the
    /// hidden panel.
    /// </summary>
    public void ClosePanel()
    {
        _animator.SetBool("Show", false);
    }

    public void UpdateWorkersCount()
    {
        if (_workplace != null)
        {
            LabelWorkers.text = _workplace.WorkersCount + " / " + _workplace.MaxWorkers;
        }
    }
}
