/*
 * Keeps the loading screen up for loadingTimeOut seconds, then hides it and additively loads build
 * index 1.
 */
using BrataRen.MergeKingdom;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrataRen.MergeKingdom
{
    public class Loader : MonoBehaviour
    {
        public static bool isSRDebuggerInited = false;
        public GameObject loadingSceneRoot;

        public float loadingTimeOut = 1;

        private void Start()
        {
            StartCoroutine(Wait());
        }

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(loadingTimeOut);

            loadingSceneRoot.SetActive(false);
            // Additive mode keeps this scene and its Loader loaded alongside scene 1.
            SceneManager.LoadScene(1, LoadSceneMode.Additive);
        }
    }
}
