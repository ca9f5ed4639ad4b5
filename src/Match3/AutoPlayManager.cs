/*
 * Starts and stops automated play agents and swaps the on-screen start and terminate buttons to
 * match. The started agent becomes activeAgent and gets a callback that runs Terminate; the
 * aggressive and whale agents also get a second callback that calls StateManager's DebugEnd.
 * Terminate restores the buttons, stops the current agent and puts a fresh NullAgent in its place.
 * When AutoPlayer.RunWithMatch3 is set, Init starts the aggressive agent after a four-second wait.
 */
using UnityEngine;
using System.Collections;

namespace Match3
{
    public class AutoPlayManager : MonoBehaviour
    {
        public static AutoPlayManager Instance;

        public GameObject startButtons;
        public GameObject terminateButton;

        /// <summary>
        /// Starting with a NullAgent lets Terminate call activeAgent.Terminate() before any real
        /// agent has been started.
        /// </summary>
        public IAutoPlayAgent activeAgent = new NullAgent();
        public AggressiveAgent aggressiveAgent;
        public WhaleAgent whaleAgent;
        public ProfessionalAgent professionalAgent;

        void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            if (AutoPlayer.RunWithMatch3)
            {
                StartCoroutine(StartAgentRoutine());
            }
        }

        IEnumerator StartAgentRoutine()
        {
            yield return new WaitForSeconds(4f);

            StartAggressive();
        }

        public  void StartAggressive()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            
            aggressiveAgent.StartPlay(
                () => { Terminate(); },
                () => { StateManager.Instance.DebugEnd();}
            );

            activeAgent = aggressiveAgent;
        }

        public void StartWhale()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            
            whaleAgent.StartPlay(
                () => { Terminate(); },
                () => { StateManager.Instance.DebugEnd(); }
            );

            activeAgent = whaleAgent;
        }

        public void StartProfessional()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);

            // The professional agent gets null as its second callback, where the other two agents
            // get DebugEnd.
            professionalAgent.StartPlay(
                () => { Terminate(); },
                null
            );

            activeAgent = professionalAgent;
        }

        public void Terminate()
        {
            startButtons.SetActive(true);
            terminateButton.SetActive(false);

            activeAgent.Terminate();

            activeAgent = new NullAgent();
        }

        public void Clear()
        {
            Terminate();
        }
    }
}
