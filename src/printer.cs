using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
 public class printer : MonoBehaviour
 {
     string origText;
     Text newText;
 
     [Tooltip("Characters printed per second")]
     public float CharPerSecond = 20f;
 
     void OnEnable()
     {
         newText = GetComponent<Text>();
         origText = newText.text;
         newText.text = string.Empty;
         StartCoroutine(type());
     }
     void OnDisable()
     {
         // Stops the typing (a disabled component keeps its coroutines) and restores the full text
         // so the next OnEnable captures it whole rather than partly typed.
         StopAllCoroutines();
         newText.text = origText;
     }

     IEnumerator type()
     {
         foreach (var letter in origText)
         {
             newText.text += letter;
             // At 20 per second, each character waits 0.05 s.
             yield return new WaitForSeconds(1f / CharPerSecond);
         }
     }
 }
