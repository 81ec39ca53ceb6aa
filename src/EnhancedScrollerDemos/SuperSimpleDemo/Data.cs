namespace EnhancedScrollerDemos.SuperSimpleDemo
{
    /// <summary>
    /// The text a demo cell displays.
    /// </summary>
    public class Data
    {
        public string someText;
    }
}
