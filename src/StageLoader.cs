/*
 * Loading screen that loads scene index 1 in the background while spinning a gear image. Once
 * loading reaches 0.9, where Unity parks an async load whose activation is held, the gear fades
 * out over GearFadeDuration seconds, and only then is the scene allowed to activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageLoader : MonoBehaviour
{
    public float GearFadeDuration = 2;
    public Image GearProgress;
    private AsyncOperation _async;
    private bool _allowChangeStage;
    private float _t;

    void Start()
    {
        StartCoroutine("LoadLevel");
    }

    IEnumerator LoadLevel()
    {
        //se estiver true, adiar o carregamento do próximo level até que seja necessário
        _async = Application.LoadLevelAsync(1);
        // Holding activation keeps the loaded scene from replacing this one until Update allows
        // it.
        _async.allowSceneActivation = false;
        yield return _async;
    }


    void Update()
    {
        GearProgress.rectTransform.Rotate(0, 0, -60 * Time.deltaTime);
        if (_allowChangeStage)
        {
            _async.allowSceneActivation = true;
        }
        else if (_async != null)
        {
            if (_async.progress >= 0.9f)
            {
                // With a duration of 2, _t reaches 1, fully transparent, after about 2 s.
                _t += Time.deltaTime/GearFadeDuration;
                if (_t <= 1)
                {
                    float value = Mathf.Lerp(1, 0, _t);
                    GearProgress.color = new Color(1, 1, 1, value);
                }
                else if (!_allowChangeStage)
                {
                    _allowChangeStage = true;
                }
            }
        }
    }
}
