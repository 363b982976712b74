using UnityEngine;
using System.Collections.Generic;

public class marketShopKeeper : MonoBehaviour {
    
	public SkinnedMeshRenderer myFilter;
	public List<Mesh> merchants = new List<Mesh>();
	
	// Use this for initialization
	void Start () {
		// Random.Range with ints returns an index below Count; an empty list throws here.
		myFilter.sharedMesh = merchants[Random.Range(0, merchants.Count)];
	}
}
