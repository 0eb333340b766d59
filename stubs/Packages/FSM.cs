// Stand-in for NodeCanvas's state machine component (NodeCanvas.StateMachines.FSM). The graphs are
// editor assets and are not rebuilt: this runs no graph, it keeps its agent and whether it runs.
// Like a graph owner by default, it starts when enabled and stops when disabled.
using UnityEngine;

namespace NodeCanvas.StateMachines
{
    public class FSM : MonoBehaviour
    {
        public Component agent;

        public bool isRunning { get; private set; }

        void OnEnable()
        {
            StartBehaviour();
        }

        void OnDisable()
        {
            StopBehaviour();
        }

        public void StartBehaviour()
        {
            isRunning = true;
        }

        public void StopBehaviour()
        {
            isRunning = false;
        }
    }
}
