/*
 * Pooled record of one reservation. Init stamps Time.time, which the slot's expiry check compares
 * against.
 */
using UnityEngine;

namespace Game
{
  public class ReserveeEntry
  {
    private GameObject reservee;

    private float lastReservationTime = 0f;

    public ReserveeEntry() {}

    public void Init(GameObject reservee)
    {
      this.reservee = reservee;
      this.lastReservationTime = Time.time;
    }

    public GameObject Reservee { get { return reservee; } }

    public float LastReservationTime { get { return lastReservationTime; } }
  }
}
