using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// A text entry; raises onSubmit when its entry is submitted.
    /// </summary>
    public class Input : MonoBehaviour
    {
        public string text = string.Empty;

        public event Action onSubmit;

        /// <summary>
        /// Called by the entry's send button or end of edit.
        /// </summary>
        public void Submit()
        {
            if (onSubmit != null)
                onSubmit();
        }
    }
}
