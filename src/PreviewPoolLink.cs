/*
 * Placement preview for one building type. It shows and hides through an animator, tints its
 * meshes when placement is blocked and exposes facts read from the real building prefab.
 * SetupPoolLink must run before IsExtractor, IsProducer, Workplace or Building are read, since
 * until then they hold defaults. Hide plays the hide animation and switches the object off 0.2 s
 * later.
 */
using System.Collections;
using UnityEngine;

public class PreviewPoolLink : MonoBehaviour
{
    public Pool ToBuildPool;
    public Transform BuildingPrefab;
    public Color BlockedColor;

    public bool IsExtractor { get { return _isExtractor; } }
    public bool IsProducer { get { return _isProducer; } }
    public Workplace Workplace { get { return _workplace; } }
    public Building Building { get { return _building; } }
    
    private Workplace _workplace;
    private Building _building;
    private Animator _animator;
    private MeshRenderer[] _meshRenderer;
    private bool _isExtractor = false;
    private bool _isProducer = false;

    private void Awake()
    {
        _animator = this.transform.GetComponent<Animator>();

        // Caches the MeshRenderer of each direct child of the first child, so the preview
        // hierarchy must have that shape.
        _meshRenderer = new MeshRenderer[transform.GetChild(0).childCount];

        for (int i = 0; i < _meshRenderer.Length; i++)
        {
            _meshRenderer[i] = transform.GetChild(0).GetChild(i).GetComponent<MeshRenderer>();
        }
    }

    public void SetupPoolLink ()
    {
        _workplace = BuildingPrefab.GetComponent<Workplace>();
        _building = BuildingPrefab.GetComponent<Building>();

        // Detects the building kind by the components the prefab carries.
        _isExtractor = _building.transform.GetComponent<Extractor>() != null;
        _isProducer = _building.transform.GetComponent<GoodsProducer>() != null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _animator.SetBool("Show", true);
    }

    public void Hide()
    {
        // Skips an inactive object, because Unity can't start a coroutine on one.
        if(gameObject.activeSelf)
        {
            _animator.SetBool("Show", false);
            StartCoroutine(TurnOffGameObject());
        }
    }

    public void Blocked (bool value)
    {
        if (value)
        {
            for (int i = 0; i < _meshRenderer.Length; i++)
            {
                // Reading material gives each renderer its own material instance, so the tint
                // doesn't reach other objects that share the material.
                _meshRenderer[i].GetComponent<Renderer>().material.color = BlockedColor;
            }
        }
        else
        {
            for (int i = 0; i < _meshRenderer.Length; i++)
            {
                // White is the untinted state.
                _meshRenderer[i].GetComponent<Renderer>().material.color = Color.white;
            }
        }
    }
    
    private IEnumerator TurnOffGameObject ()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
}
