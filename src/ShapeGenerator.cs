using UnityEngine;

public class ShapeGenerator : MonoBehaviour
{
    public RingShapeData ShapeData;
    // Start is called before the first frame update
    void Start()
    {
        // Hides the object after its first frame; ShapeData stays readable.
        gameObject.SetActive(false);
    }
}
