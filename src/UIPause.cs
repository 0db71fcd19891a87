/// <summary>The pause menu. While Enabled is false the player cannot open it.</summary>
public class UIPause : UIPart
{
    public bool Enabled { get; set; } = true;
}
