/*
 * Assigns the serialized sorting layer name to this object's Renderer once, at Start.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class SortingLayerSetter : MonoBehaviour {
	
	[SerializeField]
	string _sortingLayerName = "Default";
	
	void Start () {

		GetComponent<Renderer>().sortingLayerName = _sortingLayerName;
	}
			
}
