namespace ILOG.SELVATO {
    /// <summary>
    /// Marks the classes whose objects copy themselves with MakeClone.
    /// </summary>
    public interface Cloneable {
    }
}
