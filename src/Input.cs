using UnityEngine;

namespace Core
{
    /// <summary>
    /// The game's buttons. Game buttons read nothing while InputSetting is stopped.
    /// </summary>
    public static class Input
    {
        public static class Game
        {
            /// <summary>
            /// The pad's L2 and R2 (Unity's joystick buttons 6 and 7).
            /// </summary>
            public static readonly Button L2 = new Button(KeyCode.JoystickButton6);
            public static readonly Button R2 = new Button(KeyCode.JoystickButton7);
        }

        public static class AnyKey
        {
            /// <summary>
            /// True in the frame any key goes down.
            /// </summary>
            public static bool OnClick => UnityEngine.Input.anyKeyDown;
        }

        public class Button
        {
            private readonly KeyCode _key;

            public Button(KeyCode key)
            {
                _key = key;
            }

            /// <summary>
            /// True in the frame the button goes down.
            /// </summary>
            public bool OnPressed => InputSetting.IsWorking() && UnityEngine.Input.GetKeyDown(_key);
        }
    }
}
