/*
 * On each enable, waits half a second, then activates the name images one every 0.05 s, followed
 * by the password images. Finally it makes the OK button interactable and white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FakeLoging : MonoBehaviour
{
    [SerializeField] List<Image> listName;
    [SerializeField] List<Image> listPassword;
    [SerializeField] UIButtonComplex btnOkay;

    private void OnEnable() {
        StartCoroutine("StartFakeAnimation");
    }

    public IEnumerator StartFakeAnimation()
    {
        // Unscaled time keeps the animation running when Time.timeScale is zero.
        float time = Time.unscaledTime;
        while (Time.unscaledTime-time  < 0.5f){
            yield return null;
        }
        
        foreach (Image child in listName)
        {
            child.gameObject.SetActive(true);
            time = Time.unscaledTime;
            while (Time.unscaledTime-time  < 0.05f){
                yield return null;
            }
        }
        
        foreach (Image child in listPassword)
        {
            child.gameObject.SetActive(true);
            time = Time.unscaledTime;
            while (Time.unscaledTime-time  < 0.05f){
                yield return null;
            }
        }

        // The button is enabled only after both lists have been shown.
        btnOkay.interactable = true;
        btnOkay.GetComponent<Image>().color = Color.white;

        yield return null;
    }
}
