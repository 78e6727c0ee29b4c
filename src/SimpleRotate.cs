/*
 * Spins the object about its Y axis at speed degrees per second.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
  public int speed;

  void Update()
  {
    transform.Rotate(0, speed * Time.deltaTime, 0);
  }
}
