/*
 * Shows a slot-by-slot password prompt over an interactable. Show sets the target and clears the
 * entry, and Update reads typed keys into it. Once the entry reaches the password's length, Update
 * passes it to the target's EnterPassword. Cancel hides the box, and Start calls it so the box
 * begins hidden.
 */
using UnityEngine;

namespace Assets.Code.UI
{
    public class PasswordBox : MonoBehaviour
    {
        UILabel _label;
        Interactable _target;
        string _enteredText;
        const string InvalidCharacters = "qweasd";

        public static PasswordBox Instance
        {
            get
            {
                return GameObject.FindGameObjectWithTag("password").GetComponent<PasswordBox>();
            }
        }

        void Awake()
        {
            _label = GetComponentInChildren<UILabel>();
        }

        void Start()
        {
            Cancel();
        }

        public void Show(Interactable target)
        {
            _target = target;
            _enteredText = string.Empty;
            _label.alpha = 1;
            RebuildText();
        }

        public void Cancel()
        {
            _target = null;
            _enteredText = string.Empty;
            _label.alpha = 0;
        }

        bool InjestibleCharacter(char c)
        {
            c = char.ToLower(c);
            // Accepts letters and digits, except the letters listed in InvalidCharacters.
            return ('a' <= c && c <= 'z' || '0' <= c && c <= '9') && !InvalidCharacters.Contains(c.ToString());
        }

        void Update()
        {
            if(_target == null) return;

            var input = Input.inputString;

            foreach(char c in input)
            {
                // Character 8 is backspace. It removes one character and is then rejected by the
                // check below.
                if(c == 8 && _enteredText.Length > 0)
                {
                    _enteredText = _enteredText.Substring(0, _enteredText.Length-1);
                }

                var w = char.ToLower(c);
                if(InjestibleCharacter(w) && _enteredText.Length < _target.Password.Length)
                {
                    _enteredText += w;
                }
            }

            if(input.Length > 0) RebuildText();

            // While the entry is full, EnterPassword is called every frame until Cancel clears the
            // target. Otherwise the box follows the target on screen.
            if(_enteredText.Length == _target.Password.Length)
            {
                _target.EnterPassword(_enteredText);
            }
            else
            {
                transform.position = World.OverWorldUI(_target.gameObject);
            }
        }

        /// <summary>
        /// Draws one slot per password character, with entered ones in uppercase, e.g. length 4
        /// with "ab" gives "A B _ _".
        /// </summary>
        void RebuildText()
        {
            string result = string.Empty;
            for(int i=0; i<_target.Password.Length; ++i)
            {
                if(i < _enteredText.Length)
                {
                    result += char.ToUpper(_enteredText[i]);
                }
                else
                {
                    result += "_";
                }
                if(i != _target.Password.Length-1) result += " ";
            }

            _label.text = result;
        }
    }
}
