using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a set of legacy particle emitters through delay, emission, optional repeats and spawned
/// sub-objects. It deactivates the whole object once every emitter is disabled.
/// </summary>
public class ParticleController : MonoBehaviour {
    [System.Serializable]
    public class ParticleEmiterHandler {
        public string name;
        public ParticleEmitter particleSystem;
        public bool oneShot;
        public bool doesAnimate; // reproduce la animacion del gameobject particleSystem
        public float initTime; // tiempo que tarda en iniciarse la emision de la particula
        public float timeActive;
        public bool repeatable;
        /// <summary>
        /// A value of 0 repeats for as long as the object stays active.
        /// </summary>
        public int numberOfRepetitions; // 0 infinite // timeOff in seconds between repetitions
        public float timeOff;
        public GameObject optionalObjectToInstantiate; // used if you want to instantiate an object along with the particles, usually to use a moving particle (like a trail), but you can use it for whatever you want
        public int numberOfObjectsToInstantiate;
        public Vector3 worldForce; // constant force +randForce
        public Vector3 randomForce; // constant force +randForce
        public GameObject[] instantiatedObjects; // the objects you instantiate // not need for editor

        [HideInInspector]
        public int currentRepetitions;
    }

    /// <summary>
    /// Emitters are polled at this interval until their particle count reaches zero.
    /// </summary>
    private static float particleOffCheckTime = 0.2f; // time to check if object is finished
    public ParticleEmiterHandler[] particlesSystem;
    public bool destructOnFinish; // boolean to indicate if the object should be removed from the scene after finished
    public bool launchOnStart; // boolean to indicate if the object should start when scene starts
    public bool isActive;
    public int poolSize;
    private bool alreadyLaunched;

    public bool IsOneShot() {
        for (int i = 0; i < particlesSystem.Length; i++) {
            if (!particlesSystem[i].oneShot) {
                return false;
            }
        }
        return true;
    }

    void Awake() {
        // FIRST SET VALUES UP!
        // set start values to reproduction and deactivate particles
        for (int i = 0; i < particlesSystem.Length; i++) {
            // The counter is reset from the configured value here and counts down in
            // CheckChildToDeactivate.
            particlesSystem[i].currentRepetitions = particlesSystem[i].numberOfRepetitions;
            DeactivateChild(i);

            // look if needed to instantiate some elements with the particle
            if (particlesSystem[i].numberOfObjectsToInstantiate > 0 && particlesSystem[i].optionalObjectToInstantiate != null) {
                // Sub-objects are created up front so later activations only reposition and
                // re-enable them.
                InstantiateSubObjects(i);
            }
        }

        // Then start!
        if (launchOnStart) {
            // Awake deactivates every emitter before this call, so Activate always starts from a
            // cleared state.
            Activate(true);
        } else {
            Activate(false);
        }
    }

    private void InstantiateSubObjects(int _arrayIndex) {
        // this function is used to preinstantiating the objects and then use them when desired
        // but only on the first time
        // others times it reusses the objects available and check it

        if (particlesSystem[_arrayIndex].instantiatedObjects.Length < particlesSystem[_arrayIndex].numberOfObjectsToInstantiate) {
            // An empty or shorter serialized array is grown, keeping the objects it holds.
            System.Array.Resize(ref particlesSystem[_arrayIndex].instantiatedObjects, particlesSystem[_arrayIndex].numberOfObjectsToInstantiate);
        }

        // Any existing instances are destroyed and recreated, so no references to the old objects
        // stay valid.
        for (int i = 0; i < particlesSystem[_arrayIndex].numberOfObjectsToInstantiate; i++) {
            if (particlesSystem[_arrayIndex].instantiatedObjects[i] != null) {
                Destroy(particlesSystem[_arrayIndex].instantiatedObjects[i]);
            }
            particlesSystem[_arrayIndex].instantiatedObjects[i] = Instantiate(particlesSystem[_arrayIndex].optionalObjectToInstantiate, transform.position, Quaternion.identity) as GameObject;
        }
    }

    private IEnumerator ActivateChild(int childIndex, bool isRepeating) {
        if (particlesSystem[childIndex].initTime > 0) {
            yield return new WaitForSeconds(particlesSystem[childIndex].initTime);
        }
        if (particlesSystem[childIndex].doesAnimate) {
            particlesSystem[childIndex].particleSystem.gameObject.animation.Play();
        }
        // A one-shot emits a single burst and then turns continuous emission off after timeActive.
        if (particlesSystem[childIndex].oneShot) {
            particlesSystem[childIndex].particleSystem.enabled = true;
            particlesSystem[childIndex].particleSystem.Emit();
            yield return new WaitForSeconds(particlesSystem[childIndex].timeActive);
            particlesSystem[childIndex].particleSystem.emit = false;
        } else {
            particlesSystem[childIndex].particleSystem.enabled = true;
            particlesSystem[childIndex].particleSystem.emit = true;
            // With timeActive at 0 or less the emitter keeps emitting, and CheckChildToDeactivate
            // keeps polling until particles run out.
            if (particlesSystem[childIndex].timeActive > 0) {
                yield return new WaitForSeconds(particlesSystem[childIndex].timeActive);
                particlesSystem[childIndex].particleSystem.emit = false;
            }
        }

        // now let's check if particle should instantiate anything
        if (particlesSystem[childIndex].numberOfObjectsToInstantiate > 0 && particlesSystem[childIndex].optionalObjectToInstantiate != null) {
            // One missing instance triggers a rebuild of the whole set before they are placed.
            foreach (GameObject tempGameObject in particlesSystem[childIndex].instantiatedObjects) {
                if (tempGameObject == null) {
                    InstantiateSubObjects(childIndex);
                    Debug.LogWarning("You are trying to instantiate an object that is not there and it should be. I instantiate it for you again, but check the objects to see if there is some Autodestruct option on them");
                    break;
                }
            }
            foreach (GameObject tempGameObject in particlesSystem[childIndex].instantiatedObjects) {
                tempGameObject.transform.position = particlesSystem[childIndex].particleSystem.transform.position;
                tempGameObject.active = true;

                // look for a particle controller on the instantiated object, to activate it!
                ParticleController tempParticleController = tempGameObject.GetComponent<ParticleController>();
                if (tempParticleController != null) {
                    tempParticleController.Activate(true);
                }

                // look for rigidbody and set a force
                if (tempGameObject.rigidbody != null) {
                    // The velocity is zeroed first so reused objects do not keep momentum from a
                    // previous launch.
                    tempGameObject.rigidbody.velocity = Vector3.zero;
                    // Each axis gets worldForce plus a uniform random offset. For example,
                    // worldForce.y 5 with randomForce.y 2 gives an impulse between 3 and 7.
                    Vector3 forceToApply = new Vector3(particlesSystem[childIndex].worldForce.x + Random.Range(-particlesSystem[childIndex].randomForce.x, particlesSystem[childIndex].randomForce.x),
                                                        particlesSystem[childIndex].worldForce.y + Random.Range(-particlesSystem[childIndex].randomForce.y, particlesSystem[childIndex].randomForce.y),
                                                        particlesSystem[childIndex].worldForce.z + Random.Range(-particlesSystem[childIndex].randomForce.z, particlesSystem[childIndex].randomForce.z));
                    tempGameObject.rigidbody.AddForce(forceToApply, ForceMode.Impulse);
                }
            }
        }

        StartCoroutine(CheckChildToDeactivate(childIndex));
    }

    private IEnumerator CheckChildToDeactivate(int childIndex) {
        yield return new WaitForSeconds(particleOffCheckTime);

        // Only an emptied emitter ends a cycle. Otherwise the check reschedules itself.
        if (particlesSystem != null && particlesSystem[childIndex] != null && particlesSystem[childIndex].particleSystem != null && particlesSystem[childIndex].particleSystem.particleCount <= 0) {
            if (particlesSystem[childIndex].repeatable) {
                // A limited count runs the repeat while the counter is above 0, so it ends on 0.
                // When the limit is 0 it always repeats.
                if (particlesSystem[childIndex].currentRepetitions > 0 || particlesSystem[childIndex].numberOfRepetitions == 0) {
                    particlesSystem[childIndex].currentRepetitions--;
                    yield return new WaitForSeconds(particlesSystem[childIndex].timeOff);
                    StartCoroutine(ActivateChild(childIndex, false));
                }
            }

            // With a limited count the emitter is disabled when the counter reaches 0.
            if (!particlesSystem[childIndex].repeatable || (particlesSystem[childIndex].repeatable && particlesSystem[childIndex].currentRepetitions == 0)) {
                DeactivateChild(childIndex);
            }
        } else {
            StartCoroutine(CheckChildToDeactivate(childIndex));
        }
    }

    private void DeactivateChild(int childIndex) {
        particlesSystem[childIndex].particleSystem.enabled = false;
        int disabledCount = 0;
        for (int i = 0; i < particlesSystem.Length; i++) {
            // This counts disabled emitters. Once every emitter is
            // disabled, the controller stops, calls Finished() and hides itself.
            if (particlesSystem[i] != null && particlesSystem[i].particleSystem != null && !particlesSystem[i].particleSystem.enabled) {
                disabledCount++;
            }
        }
        if (disabledCount == particlesSystem.Length) {
            StopAllCoroutines();
            this.isActive = false;
            Finished();
            gameObject.SetActiveRecursively(false);
        }
    }

    // recommended for external calls
    public void Activate(bool active) {
        // Running cycles are stopped first so a relaunch never overlaps a previous one.
        StopAllCoroutines();
        this.isActive = active;
        gameObject.active = active;
        for (int i = 0; i < particlesSystem.Length; i++) {
            particlesSystem[i].particleSystem.gameObject.active = active;
            particlesSystem[i].particleSystem.ClearParticles();
            if (active) {
                StartCoroutine(ActivateChild(i, false));
                // The flag is set only when launching, so Finished() never destroys a controller
                // that was never started.
                alreadyLaunched = true;
            }
        }
    }

    // recommended for external calls
    public void Pause() {
        // Pause and Resume only toggle the emitter components. Coroutines keep running, so timers
        // advance while paused.
        for (int i = 0; i < particlesSystem.Length; i++) {
            particlesSystem[i].particleSystem.enabled = false;
        }
    }

    // recommended for external calls
    public void Resume() {
        for (int i = 0; i < particlesSystem.Length; i++) {
            particlesSystem[i].particleSystem.enabled = true;
        }
    }

    public void Finished() {
        // The object is destroyed only if it has been launched, is now inactive, and
        // destructOnFinish is set.
        if (alreadyLaunched && !isActive && destructOnFinish) {
            Debug.Log("DESTROY "+gameObject.name);
            Destroy(gameObject);
        }
    }
    
    // recommended for external calls
    // this function is for one shot particles
    public void Emit() {
        gameObject.active = true;
        for (int i = 0; i < particlesSystem.Length; i++) {
			particlesSystem[i].particleSystem.gameObject.active = true;
            particlesSystem[i].particleSystem.enabled = true;
            // Turning continuous emission off before Emit() leaves exactly one burst per call.
            particlesSystem[i].particleSystem.emit = false;
            particlesSystem[i].particleSystem.Emit();
            StartCoroutine(CheckChildToDeactivate(i));
        }
    }
}
