/*
 * Runs a scripted sequence for a set of NPCs as a coroutine. RunSchedule walks Items in order: it
 * moves targets along waypoints or paths, sets their dialogue, waits, or plays a text block line
 * by line through RunBlock. Begin calls Halt first, which clears any pending block, the last
 * speaker and the running flag. Break makes Begin do nothing until Reset, a message World
 * broadcasts after its explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Code
{
    public class Schedule : MonoBehaviour
    {
        public NPC[] Targets;

        public enum ItemType
        {
            Waypoint,
            Dialogue,
            Delay,
            Block,
            Path
        }

        [System.Serializable]
        public class Item
        {
            public ItemType Type;
            public int Target;
            public GameObject Waypoint;
            public string Dialogue;
            public int Delay;
            public bool WaypointBlocks = true;
            public TextAsset Block;
        }

        public List<Item> Items = new List<Item>();

        /// <summary>
        /// Block text and its position stay in fields between items, so a block stopped by a '/'
        /// line can be resumed later. _lastTarget is the Targets index of the latest dialogue, with
        /// -1 meaning none.
        /// </summary>
        private string[] _currentBlock;
        private int _currentBlockIter, _lastTarget = -1;
        private bool _broken = false;
        private Timer _timer;

        private bool _isRunning;
        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
        }

        void Start()
        {
            _timer = Timer.Instance;
        }

        /// <summary>
        /// Halting first stops any run already in progress, so a second Begin restarts from the
        /// first item instead of running two sequences.
        /// </summary>
        public void Begin()
        {
            if(_broken) return;
            Halt();
            StartCoroutine(RunSchedule());
        }

        public void Break()
        {
            _broken = true;
        }

        void Reset()
        {
            _broken = false;
            Halt();
        }

        IEnumerator RunSchedule()
        {
            // IsRunning stays true until every item has run or Halt stops the coroutine; WinLock
            // polls it.
            _isRunning = true;

            foreach(Item i in Items)
            {
                switch(i.Type)
                {
                    case ItemType.Waypoint:
                        Targets[i.Target].Waypoint = i.Waypoint;
                        if(i.WaypointBlocks)
                        {
                            while(Targets[i.Target].Waypoint != null)
                            {
                                yield return null;
                            }
                        }
                        break;
                    case ItemType.Dialogue:
                        RunDialogue(i.Target, i.Dialogue);
                        break;
                    case ItemType.Delay:
                        yield return new WaitForSeconds(i.Delay);
                        break;
                    case ItemType.Block:
                        if(i.Block != null)
                        {
                            // Removing carriage returns first makes files with Windows line
                            // endings split into the same lines.
                            _currentBlock = i.Block.text.Replace("\r",string.Empty).Split('\n');
                            _currentBlockIter = 0;
                        }
                        else
                        {
                            // A Block item with no asset resumes the block left pending by an
                            // earlier '/', starting at the line after it. With nothing pending,
                            // this break leaves the switch and skips RunBlock.
                            if(_currentBlock == null)
                            {
                                Debug.LogError("No block specified, and none pending");
                                break;
                            }
                        }
                        yield return StartCoroutine(RunBlock());
                        break;
                    case ItemType.Path:
                        yield return StartCoroutine(RunPath(i.Waypoint, i.Target));
                        break;
                }
            }

            _isRunning = false;
        }

        IEnumerator RunPath(GameObject path, int target)
        {
            List<GameObject> children = new List<GameObject>();
            for(int i = 0; i < path.transform.childCount; ++i)
            {
                children.Add(path.transform.GetChild(i).gameObject);
            }
            // Children run in ordinal name order, not hierarchy order. "10" sorts before "2", so
            // names like "01" and "02" keep numeric order.
            children.Sort((x, y) => string.CompareOrdinal(x.name, y.name));

            var t = Targets[target];

            foreach(GameObject c in children)
            {
                t.Waypoint = c;
                while(t.Waypoint != null) yield return null;
            }
        }

        void RunDialogue(int target, string text)
        {
            Targets[target].Dialogue = text;
            _lastTarget = target;
        }

        IEnumerator RunBlock()
        {
            if(_currentBlock == null) yield break;

            // Each pass consumes one trimmed line. A '*' line such as "*30" waits until the Timer
            // clock reaches 30, parsed with the invariant culture so a decimal point reads the
            // same in any locale.
            while(_currentBlockIter < _currentBlock.Length)
            {
                // my ghetto commenting language
                // '.' = pause for .1 seconds
                // 'digit' = <index>: <dialogue text>
                string line = _currentBlock[_currentBlockIter].Trim();
                // The index advances before the line is handled, so after a '/' it already points
                // at the next line, where a resumed block starts.
                _currentBlockIter++;

                if(line.Length == 0) continue;

                if(char.IsDigit(line[0]))
                {
                    var sep = line.IndexOf(':');
                    var index = int.Parse(line.Substring(0, sep).Trim());
                    var text = line.Substring(sep+1).Trim();

                    RunDialogue(index, text);
                }
                else if(line[0] == '.')
                {
                    // Waits SecondsPerDot for every dot in the line, e.g. "..." with 0.5 waits 1.5
                    // seconds.
                    yield return new WaitForSeconds(World.Root.SecondsPerDot * line.Count(x => x == '.'));
                }
                else if(line[0] == '-')
                {
                    // The wait ends once the last speaker has dialogue and its TypedDialogue
                    // matches it. DialogueResponseDelay is then added before the next line.
                    if(_lastTarget >= 0)
                    {
                        NPC tar = Targets[_lastTarget];
                        while(string.IsNullOrEmpty(tar.Dialogue) || tar.TypedDialogue != tar.Dialogue) yield return null;
                        yield return new WaitForSeconds(World.Root.DialogueResponseDelay);
                    }
                    else
                    {
                        Debug.LogError("Waiting for dialogue, but dialogue has yet to play.");
                    }
                }
                else if(line[0] == '*')
                {
                    // wait until clock hits time
                    float time = float.Parse(line.Substring(1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                    while(time > _timer.Clock) yield return null;
                }
                else if(line[0] == '/')
                {
                    // Lines starting with any other character match no branch and are skipped.
                    break; // terminate
                }
            }
        }

        /// <summary>
        /// Stops nested RunBlock and RunPath coroutines too, and drops the block, so a halted block
        /// cannot be resumed.
        /// </summary>
        public void Halt()
        {
            StopAllCoroutines();
            _currentBlock = null;
            _currentBlockIter = 0;
            _lastTarget = -1;
            _isRunning = false;
        }
    }
}
