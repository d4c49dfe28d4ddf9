/*
 * Bobs an object up and down along its local Y axis around the position it held at Start.
 */
using UnityEngine;

public class SimpleBob : MonoBehaviour
{
    [SerializeField] private float _amplitude = 0.1f;
    [SerializeField] private float _frequency = 2f;

    private Vector3 _startPos;

    private void Start()
    {
        _startPos = transform.localPosition;
    }

    private void Update()
    {
        // With the defaults, the offset swings between -0.1 and 0.1, and a frequency of 2 gives a
        // period of about 3.14 seconds. localPosition is overwritten every frame.
        float offset = Mathf.Sin(Time.time * _frequency) * _amplitude;
        transform.localPosition = _startPos + Vector3.up * offset;
    }
}
