/*
 * Names the result DoDownLoad compares, as an int, with ConnectDevice's return to pick its device
 * setup path.
 */
namespace IDE.Src.DebugDev
{
    /// <summary>
    /// DebugDevice.ConnectDevice的返回值
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// Any other return value sends DoDownLoad down its not-connected branch.
        /// </summary>
        Connected = 1
    }
}
