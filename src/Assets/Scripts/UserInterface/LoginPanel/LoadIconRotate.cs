/*
 * Spins icon 3 degrees each frame; x only sets the rotation axis direction.
 */
using UnityEngine;

public class LoadIconRotate : MonoBehaviour
{
    public GameObject icon;
    public int x=0;
    void Start () {
    }
	
	void Update ()
    {
        x -= 20;
        icon.transform.Rotate(new Vector3(0, 0, x), 3f);
    }
    private void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
