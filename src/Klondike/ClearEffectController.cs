/*
 * Spawns a randomised fireworks effect for a cleared game. Start snapshots the children of the
 * three root transforms as templates. Create builds one container under this object and fills it
 * with copies of a random subset from each pool. Show, Hide and Destroy then act only on that
 * container, and each does nothing until Create has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Klondike {
    public class ClearEffectController : CachedSingletonMonoBehaviour<ClearEffectController>
    {
        public Transform fireworksWithSoundRoot;
        public Transform fireworksRoot;
        public Transform fireworksBigRoot;
        /// <summary>
        /// The three counts are hidden from the inspector, so they are set from code. Each one caps
        /// how many templates Create copies from its pool.
        /// </summary>
        [HideInInspector] public int soundFireworksCount = 1;
        [HideInInspector] public int fireworksCount = 1;
        [HideInInspector] public int bigFireworksCount = 1;

        private List<Transform> soundFireworks;
        private List<Transform> fireworks;
        private List<Transform> bigFireworks;
        /// <summary>
        /// This is the container built by the latest Create call. It stays null until then, which
        /// is what the null guards in Show, Hide and Destroy check.
        /// </summary>
        private Transform instance;

        void Start()
        {
            // The lists are filled here, so Create must not run before Start. If it did, it would
            // dereference null lists.
            soundFireworks = fireworksWithSoundRoot.Children ().ToList();
            fireworks = fireworksRoot.Children ().ToList();
            bigFireworks = fireworksBigRoot.Children ().ToList();
        }

        public void Show()
        {
            if (instance == null)
                return;

            instance.gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (instance == null)
                return;

            instance.gameObject.SetActive(false);
        }

        public void Create()
        {
            instance = new GameObject("effect_root").transform;
            instance.SetParent(transform);
            instance.Init ();

            // The pool is shuffled, then the first N are taken. If the count is larger than the
            // pool, Take just yields every template, so with 3 children and a count of 5 all 3 are
            // copied once.
            foreach (var firework in soundFireworks.Randomize ().Take (soundFireworksCount)) 
            {
                var copy = firework.gameObject.Copy ().transform;
                copy.SetParent (instance);
                copy.Init ();
            }

            foreach (var firework in fireworks.Randomize ().Take (fireworksCount)) 
            {
                var copy = firework.gameObject.Copy ().transform;
                copy.SetParent (instance);
                copy.Init ();
            }

            foreach (var bigFirework in bigFireworks.Randomize ().Take (bigFireworksCount)) 
            {
                var copy = bigFirework.gameObject.Copy ().transform;
                copy.SetParent (instance);
                copy.Init ();
            }
        }

        public void Destroy () {
            if (instance == null)
                return; 

            Destroy (instance.gameObject);
        }
    }
}
