/*
 * Trigger volume that sets the first contact of each car, other than the shooter, on fire. The car
 * gets a 15 second burn effect that follows it and a burn Ailment credited to the shooter.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireBreath : MonoBehaviour
{
    public Car Shooter;

    public List<Car> affectedCarList = new List<Car>();
    public void Init(Car _shooter)
    {
        Shooter = _shooter;
        // Init gives a fresh list, so a reused object can affect the same cars again.
        affectedCarList = new List<Car>();
    }
  

    void OnTriggerEnter(Collider other)
    {
        // Looks up Car on the root, so a collider on any child part resolves to its car.
        Car hittedTarget = other.transform.root.GetComponent<Car>();
        if (hittedTarget != null && hittedTarget != Shooter && !affectedCarList.Contains(hittedTarget))
        {
            GameObject burnEffect = EffectManager.ShowEffect(GraphicalEffect.Burn, hittedTarget.carTransform.position + 0.5f * Vector3.up, 15f);
            // Parenting makes the burn effect move with the car.
            burnEffect.transform.parent = hittedTarget.carTransform;
            affectedCarList.Add(hittedTarget);
            var burnAilment = new Ailment(2, this.Shooter);
            burnAilment.EffectDuration = 15f;
            hittedTarget.AddAilment(burnAilment);
        }
    }
}
