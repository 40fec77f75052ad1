/*
 * Moves an object's x and y each frame through the subclass's Pattern, which edits them by
 * reference, after Init has seen the starting position in Start; z is never touched.
 */
using UnityEngine;

public abstract class BasicMover : MonoBehaviour
{
    protected Transform _transform { get; private set; }

    private bool _isReady;

    void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    void Start()
    {
        PoolInit();
        _isReady = true;
    }

    private void PoolInit()
    {
        Init(_transform.position.x, _transform.position.y);
    }

    private void Update()
    {
        if (!_isReady)
            return;

        Vector3 pos = _transform.position;
        Pattern(ref pos.x, ref pos.y);
        _transform.position = pos;
    }

    void OnEnable()
    {
        // Before Start has run, this call returns at once; on a later re-enable the object
        // advances one step straight away.
        Update();
    }

    protected virtual void Init(float x, float y) { }
    protected abstract void Pattern(ref float x, ref float y);
}
