namespace AFramework
{
    /// <summary>
    /// A part of the save. GetData is written as JSON under the name it registers; SetData gets that text back,
    /// or string.Empty when nothing is saved.
    /// </summary>
    public interface ISaveData
    {
        object GetData();
        void SetData(string data);
        void RegisterSaveData();
    }
}
