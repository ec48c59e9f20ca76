namespace Steema.TeeChart
{
    /// <summary>
    /// The chart that a canvas is made for and draws.
    /// </summary>
    public class Chart
    {
    }
}
