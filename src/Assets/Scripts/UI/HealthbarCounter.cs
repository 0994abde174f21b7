/*
 * Looks up the Damagable on the object tagged Player once at start, then every frame writes "x "
 * followed by its Hp into the assigned Text, so a Player-tagged object with a Damagable must
 * exist.
 */
using Assets.Scripts.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class HealthbarCounter : MonoBehaviour
    {
        private Damagable _damagable;
        [SerializeField] private Text _text;
        // Use this for initialization
        private void Start()
        {
            _damagable = GameObject.FindGameObjectWithTag(Tags.Player).GetComponent<Damagable>();
        }
 
        // Update is called once per frame
        private void Update()
        {
            _text.text = "x " + _damagable.Hp;
        }
    }
}
