/*
 * Walks a text pattern one character at a time to decide when an AI fires. A shoot character
 * advances the index at once and reports a shot; a pause character holds until the timer, fed by
 * Time.deltaTime on each Update call, reaches DelayValue. IsComplete turns true once the index
 * passes the last character, and Reset rewinds the index but leaves the timer as it is.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.AI
{
    [Serializable]
    public class AIStrike
    {
        [SerializeField]
        private string _pattern;

        private int _currentIdx;

        [SerializeField]
        private char _shootChar = '*';
        [SerializeField]
        private char _pauseChar = '.';

        private float _delayValue;
        private float _timer;

        public float DelayValue
        {
            get { return _delayValue; }
            set { _delayValue = value; }
        }

        public bool Update()
        {
            if (_pattern.Length <= 0 || _currentIdx >= _pattern.Length)
            {
                return false;
            }

            if (_pattern[_currentIdx] == _shootChar)
            {
                MoveNext();
                return true;
            }
            if (_pattern[_currentIdx] == _pauseChar)
            {
                // Example: pattern "*..*" with DelayValue 0.5 fires, waits about 0.5 s on each
                // dot, then fires again; a DelayValue of 0 lets each dot pass on its first frame.
                _timer += Time.deltaTime;
                if (_timer >= DelayValue)
                {
                    _timer = 0;
                    MoveNext();
                }
                return false;
            }

            Debug.LogError("Unknown char in strike pattern");
            return false;
        }

        public void Reset()
        {
            _currentIdx = 0;
        }

        public bool IsComplete()
        {
            return _currentIdx == _pattern.Length;
        }

        private void MoveNext()
        {
            _currentIdx++;
        }
    }
}
