/*
 * A component with no behaviour that exposes a GameObject, a Transform and a string as Inspector
 * fields.
 */
using UnityEngine;

namespace qtools.qhierarchy.example
{
    public class ExampleMonoBehaviourScript : MonoBehaviour
    {

        public GameObject gameObjectProperty;

        public Transform transformProperty;

        public string stringProperty;

    }

}
