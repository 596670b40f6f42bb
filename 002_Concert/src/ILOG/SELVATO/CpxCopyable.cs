namespace ILOG.SELVATO {
    /// <summary>
    /// Marks the SELVATO model objects that a CloneManager can copy.
    /// </summary>
    public interface CpxCopyable {
    }
}
