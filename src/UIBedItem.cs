/*
 * One bed row: SetBed shows the bed's name, and a click teleports to that bed through the
 * TeleportTool found by tag at start.
 */
using Syravia.Terrain;
using UnityEngine;

public class UIBedItem : MonoBehaviour{
    
    public Bed bed;
    public UILabel label;
    public TeleportTool bedLocator;

    void Start() {
        bedLocator = GameObject.FindGameObjectWithTag("TeleportTool").GetComponent<TeleportTool>();
    }
    public void SetBed(Bed bed){
        this.bed = bed;
        label.text = bed.name;
    }

    void OnClick(){
        bedLocator.TeleportToBed(bed);
    }
}
