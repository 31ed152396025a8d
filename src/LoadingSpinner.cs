/*
 * Spins the attached Image about the z axis at 50 degrees per second every frame, until
 * StopSpinner disposes the loop and hides the image.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class LoadingSpinner : MonoBehaviour {

    Image image;
    IDisposable disposable;

    void Start() {
        image = gameObject.GetComponent<Image>();

        disposable = Observable.EveryUpdate()
            .Subscribe(_ => {
                image.transform.Rotate(-Vector3.forward * Time.deltaTime * 50f);
            }).AddTo(this);
    }

    /// <summary>
    /// Needs Start to have run, because both fields are set there.
    /// </summary>
    public void StopSpinner() {
        disposable.Dispose();
        image.enabled = false;
    }
}
