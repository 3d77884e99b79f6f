namespace DSUtilities.Controls.Themes
{
    /// <summary>
    /// The themes of the controls.
    /// </summary>
    public enum ControlsTheme
    {
        Light,
        Dark
    }
}
