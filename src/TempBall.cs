using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a physics body and a tint image for a ball, set in the inspector.
/// </summary>
public class TempBall : MonoBehaviour
{
    public Rigidbody2D rb2D;
    public Image colorImage;

	// Use this for initialization
	void Awake ()
    {
	
	}
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
