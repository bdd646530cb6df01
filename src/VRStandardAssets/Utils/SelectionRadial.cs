using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    // This class fills the radial image under the reticle while an item is gazed at, and raises
    // OnSelectionComplete once when it is full.
    public class SelectionRadial : MonoBehaviour
    {
        public event Action OnSelectionComplete;                        // Called when the radial has filled.

        [SerializeField] private float m_SelectionDuration = 2f;        // How long it takes for the radial to fill.
        [SerializeField] private Image m_Selection;                     // The image that fills.

        private Coroutine m_SelectionFillRoutine;                       // Kept so that the fill can be stopped.


        public void Show()
        {
            m_Selection.gameObject.SetActive(true);
        }


        public void ActivateRadial()
        {
            m_SelectionFillRoutine = StartCoroutine(FillSelectionRadial());
        }


        public void StopRadial()
        {
            if (m_SelectionFillRoutine != null)
                StopCoroutine(m_SelectionFillRoutine);

            m_SelectionFillRoutine = null;
            m_Selection.fillAmount = 0f;
        }


        private IEnumerator FillSelectionRadial()
        {
            float timer = 0f;
            m_Selection.fillAmount = 0f;

            while (timer < m_SelectionDuration)
            {
                m_Selection.fillAmount = timer / m_SelectionDuration;
                timer += Time.deltaTime;
                yield return null;
            }

            // Full: cleared first, so a handler that stops the radial does not stop this routine.
            m_Selection.fillAmount = 1f;
            m_SelectionFillRoutine = null;

            if (OnSelectionComplete != null)
                OnSelectionComplete();
        }
    }
}
