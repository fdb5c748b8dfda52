/*
 * Cycles an Image through a sprite array, moving one frame ahead each time a countdown of
 * frameTimer seconds runs out and wrapping to the first frame after the last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    class UIAnimator : MonoBehaviour
    {
        [SerializeField] Sprite[] frames;
        [SerializeField] float frameTimer;
        [SerializeField] Image image;

        private int currentFrame;
        private float timer;

        // Use this for initialization
        void Start()
        {
            timer = frameTimer;
        }

        // Update is called once per frame
        void Update()
        {
            if (timer <= 0)
            {
                currentFrame = (currentFrame + 1) % frames.Length;
                image.sprite = frames[currentFrame];
                timer = frameTimer;
            }
            else timer -= Time.deltaTime;
        }

        public void setFrames(Sprite[] newFrames)
        {
            frames = newFrames;
            currentFrame = 0;
            timer = 0;
            // With the timer at zero, this call moves straight to index 1 of the new array, or
            // stays on index 0 when the array has one sprite.
            Update();
        }

    }
}
