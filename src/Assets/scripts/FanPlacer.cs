/*
 * Scatters random fan prefabs over a grid of rows by moving its own transform through each slot.
 * It then deactivates itself.
 */
using UnityEngine;

public class FanPlacer : MonoBehaviour {
	public GameObject[] fans;
	public float placement_chance;
	public int num_rows;
	public int num_per_row;
	public Vector3 next_row_diff;
	public Vector3 start_pos;
	public int placement_count;
	// Use this for initialization
	void Start () {
		start_pos = transform.localPosition;
		
		// placement_chance is a percentage. Quality 0 halves it and quality 1 scales it to 75%, so
		// 40 becomes 20 or 30.
		if(PlayerPrefs.GetInt("quality_level")==0){
			placement_chance = placement_chance*0.5f;
		}else if(PlayerPrefs.GetInt("quality_level")==1){
			placement_chance = placement_chance*0.75f;
		}
		
		for(int x = 0; x<num_rows; x++){
			for(int i = 0; i<num_per_row; i++){
				
				if(Random.Range(0.0f,100.0f)<placement_chance){
					GameObject temp_fan = Instantiate(fans[Random.Range(0, fans.Length)]);
					// The fan shares the placer's parent, so copying localPosition puts it on the
					// current slot.
					temp_fan.transform.SetParent(transform.parent,true);
					temp_fan.transform.localPosition = transform.localPosition;
					temp_fan.transform.localRotation = Quaternion.identity;
					temp_fan.transform.localRotation = Quaternion.Euler(0,90,0);
					placement_count++;
				}
				// Steps one unit back along local z with ±0.15 jitter, whether or not a fan was
				// placed.
				transform.localPosition += new Vector3(0,0,-1+Random.Range(-0.15f,0.15f));
			}
			// Row x+1 starts at start_pos offset by next_row_diff times (x+1).
			transform.localPosition = start_pos;
			transform.localPosition += next_row_diff*(x+1);
		}
		
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
