using UnityEngine;

namespace Belderix.AI
{
    public class BulletHandler : MonoBehaviour {

        [Range(5f,100f)]
        public float speed;

        [Range(1f, 200f)]
        [SerializeField]
        float maxSpeed;
        Rigidbody rb;
        [Range(0.1f, 5f)]
        [SerializeField]
        float speedMult = 1f;
        [SerializeField]
        [Range(1f, 10f)]
        float life = 5;
        private void OnEnable () {
            // The bullet disables itself after its life in seconds, returning to the pool if it
            // hits nothing. A reused bullet drops the timer of its last flight.
            CancelInvoke("DeActive");
            Invoke("DeActive", life);

        }

        void DeActive () {
            gameObject.SetActive(false);
        }
        void Start () {


            rb = GetComponent<Rigidbody>();
        }

        void FixedUpdate () {
            if (rb) {
                // Speed grows geometrically each physics step until it reaches maxSpeed. It may
                // overshoot maxSpeed by one multiplication.
                if (speed < maxSpeed) {
                    speed = speed * speedMult;
                }

                rb.velocity = transform.forward * speed;
            }
        }

        private void OnTriggerEnter (Collider other) {
            
            gameObject.SetActive(false);
            Debug.Log("Collide with : " + other.gameObject.name);
        }
    }
} 
