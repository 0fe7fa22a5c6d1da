namespace FanCurveToolsDomain
{
    /// <summary>
    /// Call Read before Process, since Process works on what Read loaded.
    /// </summary>
    public interface ReaderFile
    {
        /// <summary>
        /// Full path for the file to read
        /// </summary>
        string SourceFileName { get; set; }

        /// <summary>
        /// Full path for where to save the processed data
        /// </summary>
        string DataFileName { get; set; }

        /// <summary>
        /// Read the source file
        /// </summary>
        bool Read(out string msg);

        /// <summary>
        /// Process the read data and save it into the data file
        /// </summary>
        bool Process(out string msg);
    }
}
