/*
 * Keeps the game clock and fires events from it. While started, Update advances the clock and
 * begins each timed schedule once its time passes. It also starts a repeating alarm and a one-time
 * narration at set times, and resets the world at ExplodeTime. During a world explosion the clock
 * runs backwards toward zero. Reset runs on Awake and on World's "Reset" broadcast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Code
{
    public class Timer : MonoBehaviour
    {
        float _clock, _maxClock;
        public float ExplodeTime = -1f, AlarmTime = 53f, AlarmRepeat = 2f, OverloadMessageTime = 58f;
        bool _started, _alarms, _narrated;

        [System.Serializable]
        public class Item
        {
            public float Time;
            public Schedule Schedule;
        }

        public List<Item> Items = new List<Item>();
        List<Item> _items;

        public static Timer Instance
        {
            get
            {
                return GameObject.FindGameObjectWithTag("timer").GetComponent<Timer>();
            }
        }

        void Awake()
        {
            Reset();
        }

        public void Begin()
        {
            _started = true;
        }

        public void Pause()
        {
            _started = false;
        }

        public bool Started
        {
            get
            {
                return _started;
            }
        }

        public float Clock
        {
            get
            {
                return _clock;
            }
        }

        void Reset()
        {
            // Working on copies means marking a fired item with -1 never alters the serialized
            // Items, so each reset restores the original times.
            _items = Items.Select(x => new Item { Schedule = x.Schedule, Time = x.Time }).ToList();

            _clock = 0;
            _started = false;
            StopAllCoroutines();
            _alarms = false;
            _narrated = false;
            audio.Stop();
            World.Root.audio.Stop();
        }

        IEnumerator AlarmCoroutine()
        {
            _alarms = true;
            while(true) 
            {
                audio.Stop();
            	audio.Play();
            	yield return new WaitForSeconds(AlarmRepeat);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if(!_started) return;

            if(!World.IsExploding)
            {
                _maxClock = _clock;
                _clock += Time.deltaTime;
            }
            else
            {
                // _maxClock keeps the last clock value before the explosion, so draining it over
                // ShakeTime brings the clock near zero as the shake ends. For example, 60 with
                // ShakeTime 1 falls 60 per second.
                _clock -= Time.deltaTime * _maxClock / World.Root.ShakeTime;
            }


            foreach(Item i in _items)
            {
                if(i.Time >= 0 && _clock >= i.Time)
                {
                    i.Schedule.Begin();
                    i.Time = -1;
                }
            }

            // AlarmCoroutine sets _alarms before its first yield, so the alarm starts once and
            // then repeats every AlarmRepeat seconds until Reset stops it.
            if(_clock > AlarmTime && !_alarms)
            {
                World.Root.BroadcastMessage("Alarm");
                StartCoroutine(AlarmCoroutine());
            }

            if(_clock > OverloadMessageTime && !_narrated)
            {
                _narrated = true;
                SoundManager.Play(SoundManager.ClipTypes.Overload);
            }

            // An ExplodeTime at or below zero turns off the automatic reset.
            if(ExplodeTime > 0 && _clock > ExplodeTime && !World.IsExploding)
            {
                World.ResetWorld();
            }
        }
    }
}
