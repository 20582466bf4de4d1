/*
 * Drives a racing car's visual effects from speed, which other code sets at runtime. Update spins
 * the four wheel rotators and sets the four particle emitters' rates from that value, so both
 * arrays need at least four entries.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RacingCar : MonoBehaviour
{
   public Rotator[] wheelRotators;
   public ParticleEmitter[] particleEmitters;
   public GameObject carBody;
   [NonSerialized]
   public float speed=0;
   private float speedFactor;
   private Transform cacheTransform;
   
   public RacingCar()
   {
      speedFactor = 100f;
   }
   
   public virtual void Awake()
   {
      cacheTransform = this.transform;
   }
   
   public virtual void Update()
   {
      // Wheels 0 and 1 turn at the negated rate of wheels 2 and 3.
      wheelRotators[0].rotationSpeedX = speed * speedFactor * -1;
      wheelRotators[1].rotationSpeedX = speed * speedFactor * -1;
      wheelRotators[2].rotationSpeedX = speed * speedFactor;
      wheelRotators[3].rotationSpeedX = speed * speedFactor;
      // Speed 2 or less emits nothing; speed 10 gives 40 * 0.8 = 32 for emitters 0 and 1 and 24
      // for 2 and 3. Max is set equal to min below, fixing the rate.
      particleEmitters[0].minEmission = 40 * UnityEngine.Mathf.Max((float)0, speed / 10 - 0.2f);
      particleEmitters[1].minEmission = 40 * UnityEngine.Mathf.Max((float)0, speed / 10 - 0.2f);
      particleEmitters[2].minEmission = 30 * UnityEngine.Mathf.Max((float)0, speed / 10 - 0.2f);
      particleEmitters[3].minEmission = 30 * UnityEngine.Mathf.Max((float)0, speed / 10 - 0.2f);
      particleEmitters[0].maxEmission = particleEmitters[0].minEmission;
      particleEmitters[1].maxEmission = particleEmitters[1].minEmission;
      particleEmitters[2].maxEmission = particleEmitters[2].minEmission;
      particleEmitters[3].maxEmission = particleEmitters[3].minEmission;
   }
   
   public virtual void Main()
   {
   }
}
