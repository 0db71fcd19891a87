/// <summary>
/// Effects played by name, from "Audio/Sfx/&lt;name&gt;".
/// </summary>
public enum SfxEnum
{
    sfx_bell,
    sfx_shock,
    sfx_shock01,
    sfx_dialog_appear,
    sfx_dialog_disappear,
    sfx_pop_bubble,
    sfx_pop_cork,
    sfx_window_disappear,
    sfx_howl_long
}
