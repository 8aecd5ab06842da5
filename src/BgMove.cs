/*
 * Scrolls every direct child of this object downward at speed units per second while running; once
 * a child drops below y -11.36 it is lifted 22 units and reported through OnChildReset, so the
 * children loop endlessly.
 */
using UnityEngine;

public class BgMove : MonoBehaviour
{
    public System.Action<Transform> OnChildReset;

    public float speed = 1f;

    /// <summary>
    /// Starts true, so nothing moves until StartMove is called.
    /// </summary>
    bool _break = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void StartMove()
    {
        _break = false;
    }

    public void StopMove()
    {
        _break = true;
    }

    public void PauseMove()
    {
        _break = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (_break) return;
        var offset = Vector3.down * Time.deltaTime * speed;
        foreach (Transform item in transform)
        {
            item.Translate(offset);
            if (item.position.y < -11.36f)
            {
                item.position += new Vector3(0, 22.0f, 0);
                if(OnChildReset != null)
                {
                    OnChildReset(item);
                }                
            }
        }
    }
}
