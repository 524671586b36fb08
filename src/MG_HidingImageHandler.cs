/*
 * Lets the player turn an image by dragging, using the angle from its screen position to the
 * pointer, and swaps its sprite by angle band. Only angles strictly between the two limits are
 * applied. After a drop, FixedUpdate turns it back toward zero at snapSpeed degrees per second.
 * Once the band index is 0 or -1, it restores the starting rotation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MG_HidingImageHandler
/// </summary>
public class MG_HidingImageHandler : MonoBehaviour {
    
    public Image UI_HidingImage;
    public Sprite[] hidingSprites;

    public float MaximumPositiveAngle = 25f;
    public float MaximumNegativeAngle = -25f;
    /// <summary>
    /// Index of the sprite band last applied; -1 means none yet.
    /// </summary>
    private int AngleStep = -1;

    private bool allowDragging = false;
    private bool snapBack = false;
    public int snapSpeed = 80;
    private float currentAngle;

    private Quaternion originalPosition;

    void Start() {
        originalPosition = this.transform.rotation;
    }

	void FixedUpdate () {
        if (allowDragging) {        
            Vector3 objectPos = Camera.main.WorldToScreenPoint(this.transform.position);
            Vector3 dir = (Input.mousePosition - objectPos);

            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            
            // Outside the limits, currentAngle keeps its last accepted value, and the band is
            // recomputed from that value.
            if (angle > MaximumNegativeAngle && angle < MaximumPositiveAngle) {
                currentAngle = angle;
                this.transform.rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward);
            }
            OnAngleChanged(currentAngle);
        }
        else if (snapBack) {
            if (AngleStep.Equals(0) || AngleStep.Equals(-1)) {
                snapBack = false;
                this.transform.rotation = originalPosition;
                AngleStep = -1;
                currentAngle = 0;
            } else {
                // Rotates against the sign of the angle: at -12 degrees the step is +80 times the
                // frame time, toward zero.
                float value = snapSpeed * ((-1)*Mathf.Sign(currentAngle));
                this.transform.Rotate(0f, 0f, value * Time.deltaTime, Space.Self);
                // Turns eulerAngles.z (0..360) back into a signed angle; for example, z = 350
                // gives 350 - 360 = -10 and z = 15 gives 15.
                currentAngle = this.transform.eulerAngles.z > 180 ? this.transform.eulerAngles.z - 360 : this.transform.eulerAngles.z;
                OnAngleChanged(currentAngle);  
            }
        }
    }

    private void OnAngleChanged(float newAngle) {
        for (int i =0; i < hidingSprites.Length; i++) {
            // Bands cover only negative angles. With -25 and five sprites, band i runs from
            // -5(i+1) to -5i - 0.01, so -7 picks sprite 1 and positive angles change nothing. The
            // AngleStep check skips re-setting the sprite already shown.
            float lowerBorder = MaximumNegativeAngle * ((float)i / hidingSprites.Length) - 0.01f;
            float higherBorder = MaximumNegativeAngle * ((float)(i+1) / hidingSprites.Length);
            if (newAngle < lowerBorder && newAngle > higherBorder && AngleStep != i) {
                AngleStep = i;
                UI_HidingImage.sprite = hidingSprites[i];
                return;
            }            
        }
    }

    public void OnUserDrag() {
        allowDragging = true;
    }

    public void OnUserDrop() {
        allowDragging = false;
        snapBack = true;
    }
}
