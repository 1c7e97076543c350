/*
 * Defines a MonoBehaviour component whose Start and Update methods are both empty.
 */
using UnityEngine;

public class TilePreview : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
