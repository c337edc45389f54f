using UnityEngine;

[System.Serializable]
public class HouseLight : MonoBehaviour {
    public float HouseTolerance;
    public float ToleranceThreshold;
    public float lTime;
    public float Offset;

    public HouseLight()
        : base() {
        this.HouseTolerance = 0.4f;
    }

    // Use this for initialization
    public void Start() {
        // Offset lies in -0.1 to 0.1, so houses do not all switch together.
        Offset = Random.Range(-10.0f, 10.0f) / 100;
        IdleLight();
    }

    // Update is called once per frame
    public void Update() {
        // Positive when consumption exceeds energy; above HouseTolerance the lights start
        // flickering.
        ToleranceThreshold = GameManager.consumption - GameManager.energy;

        if (GameManager.Stage == 1) {
            // Offset speeds up or slows down this house's clock by up to a tenth, so the idle
            // switch comes every 18 to 22 seconds.
            lTime += Time.deltaTime * (1 + Offset);
            if (lTime > 20) {
                IdleLight();
                lTime = 0;
            }
        }

        if (GameManager.Stage == 3)
            LightControl();
    }

    public void LightControl() {
        float currentTime = GameManager.timeOfDay;

        // Lit only late in the day, from about 0.78 shifted by Offset up to 1.
        if (currentTime > (0.78f + Offset) && currentTime < 1.00f) {
            GetComponent<Renderer>().enabled = true;
            if (ToleranceThreshold > HouseTolerance) {
                // Range(1,4) gives 1 to 3, so under overload a lit house goes dark two frames out
                // of three.
                int i = Random.Range(1, 4);
                if (i != 1) {
                    GetComponent<Renderer>().enabled = false;
                }
            }
        } else {
            GetComponent<Renderer>().enabled = false;
        }

    }

    public void IdleLight() {

        // One in three chance of being lit.
        int i = Random.Range(0, 3);
        if (i == 0)
            GetComponent<Renderer>().enabled = true;
        if (i >= 1)
            GetComponent<Renderer>().enabled = false;
    }
}
