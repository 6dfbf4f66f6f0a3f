/*
 * Holds a notification's text, sprite and type. All three are set once in the constructor, and the
 * private setters keep other classes from changing them.
 */
using UnityEngine;

namespace UI {
    public class NotifSettings {
        public NotifSettings(string text, Sprite sprite, NotifType notifType) {
            Text = text;
            Sprite = sprite;
            NotifType = notifType;
        }
        
        public NotifType NotifType { get; private set; }
        
        public string Text { get; private set; }

        public Sprite Sprite { get; private set; }
    }
}
