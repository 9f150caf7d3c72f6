using UnityEngine;

public class ShapeGenerator : MonoBehaviour
{
    public RingShapeData ShapeData;

    // Use this for initialization
    void Start ()
    {
        gameObject.SetActive(false);
	}
	
}
