using UnityEngine;

[System.Serializable]
public class WindBag : MonoBehaviour {
	
	public float angle; 
	public float targetAngle;
	public float speed;
	
    public WindBag()
        : base() {
        this.angle = 90.00f;
        this.targetAngle = 45.00f;
    }

    // Update is called once per frame
    public void Update() {
        int windStrength = GameManager.windStrength;
        // Strengths outside 0 to 3 keep the previous target angle.
        if (windStrength == 0) {
            targetAngle = 0;
        }
        if (windStrength == 1) {
            targetAngle = 20;
        }

        if (windStrength == 2) {
            targetAngle = 50;
        }

        if (windStrength == 3) {
            targetAngle = 90;
        }

        // With strength 0 the bag still settles back at rate 3 instead of freezing.
        if (windStrength < 1) {
            speed = Time.deltaTime * 3.0f;     // Turn slowly
        } else {
            speed = Time.deltaTime * windStrength;      // Turn fast
        }

        angle = Mathf.Lerp(angle, targetAngle, speed);                  // Map from current angle to the bias-angle with a lerp

        // Flopping speed and swing both scale with strength, e.g. strength 2 swings up to 6
        // degrees; none at strength 0.
        float sinus = Mathf.Sin(Time.time * (windStrength * 3));          // As long as we blow, let the bag flop

        transform.rotation = Quaternion.Euler(0, 0, -angle + sinus * (windStrength * 3));
    }
}
