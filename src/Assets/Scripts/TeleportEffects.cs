using UnityEngine;

[System.Serializable]
public class TeleportEffects : MonoBehaviour {
    public GameObject mainEffect;
    public GameObject[] effect;
    private float time;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    public virtual void Start() {
        this.time = 0;
    }

    // Update is called once per frame
    public virtual void Update() {
        if (this.time > Time.time) {
            return;
        }

        // Refreshes once per second. One effect is lit per free slot, so a capacity of 3 lights
        // the first three.
        this.time = Time.time + 1;
        int capacity = Teleport.GetCapacity();
        for (int i = 0; i < effect.Length; i += 1) this.effect[i].SetActive(i < capacity);
        this.mainEffect.SetActive(capacity > 0);
    }
}
