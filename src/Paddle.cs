/*
 * Flipper paddle: setting Pressed plays the flipper sound on a press, and while it is pressed,
 * each frame rotates the 2D rigidbody to angle.
 */
using UnityEngine;

public class Paddle : MonoBehaviour {

    public float angle;
    private bool pressed;

    public bool Pressed
    {
        get
        {
            return pressed;
        }
        set
        {
            pressed = value;
            // The sound plays only when the value is true, so a release is silent, and setting
            // true again replays it.
            if (pressed)
            {
                SoundUtils.PlaySound(SoundFxManager.instance.pinballFlipper, 1f);
            }
        }
    }
    private void Update()
    {
        if (pressed)
        {
            // angle is in degrees, as Rigidbody2D.MoveRotation expects.
            rigidbody2D.MoveRotation(angle);
        }
    }
}
