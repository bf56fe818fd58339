/*
 * Runs a fixed-step loop: each Run call adds the milliseconds since the previous call to an
 * accumulator, then calls Update once per whole step and Render once. Run must be called
 * repeatedly; Update and Render default to no-ops. The time properties report the last update's,
 * the render's and the whole pass's durations.
 */
using System;
using System.Diagnostics;
using SFML.Window;
using SFML.Graphics;

namespace Alralia
{
    public class GameLoop
    {

        Stopwatch timer;

        long time;

        float delta;
        float last;
        float rate;

        float skip;

        static uint maxFrameSkip = 5;

        float prev;
        float elapsed;

        float gameTime;
        float timescale = 1.0f;

        public float RenderTime { get { return renderTime; } }
        public float UpdateTime { get { return updateTime; } }
        public float GameTime { get { return gameTime; } }

        float updateTime;
        float renderTime;

        public Action Render; 
        public Action Update;

        public GameLoop(float fps)
        {
            timer = new Stopwatch();
            timer.Restart();

            // At 60 fps, rate is about 16.67 ms and skip is 100 ms, so one call runs at most six
            // updates.
            rate = 1000 / fps;
            skip = rate * (maxFrameSkip + 1);
            Update = () => { };
            Render = () => { };

        }

        public void Run()
        {
            time = timer.ElapsedMilliseconds;
            
            delta += time - last;
            last = time;

            // Nothing runs until a full step has built up.
            if (delta < rate)
                return;

            gameTime = time;

            if (delta > skip) delta = skip;

                while (delta >= rate)
                {
                    elapsed = rate * timescale * 0.001f;
                    updateTime = time;

                    delta -= rate;
                    prev = time;

                    Update();

                    time = timer.ElapsedMilliseconds;
                    updateTime = time - updateTime;
                }
            renderTime = time;
            Render();
            time = timer.ElapsedMilliseconds;
            renderTime = time - renderTime;
            
            // Holds how long this whole pass took.
            gameTime = time - gameTime;
        }
    }
}
