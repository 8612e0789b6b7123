/*
 * Passes each press and release it receives on to the linked paddle's Pressed property.
 */
using UnityEngine;


public class PaddleController : MonoBehaviour
{
    public Paddle paddle;

    void OnPress(bool pressed)
    {
        paddle.Pressed = pressed;
    }
}
