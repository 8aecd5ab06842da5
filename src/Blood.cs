using UnityEngine;

/// <summary>
/// Drifts by a small random force that changes direction every 3 seconds.
/// </summary>
public class Blood : MonoBehaviour
{
    Rigidbody2D body;

    Vector2 force;

    /// <summary>
    /// Starting above the 3s threshold would rule out a first frame with zero force; starting at 2
    /// gives zero force for the first second.
    /// </summary>
    float deltaT = 2f;

    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        deltaT += Time.deltaTime;
        if(deltaT > 3f)
        {
            deltaT = 0;
            force = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
        }
        body.AddForce(force);
    }

    public void StopMove()
    {
        this.enabled = false;
        body.velocity = Vector2.zero;
        // Removing the collider stops the same blood piece from being found twice.
        Destroy(GetComponent<Collider2D>());
        Destroy(this);
    }
}
