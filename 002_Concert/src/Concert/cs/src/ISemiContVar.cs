namespace ILOG.CONCERT {
    /**
    * Semi_continuous variables
    */
    public interface ISemiContVar : INumVar, INumExpr, ICopyable {
        /** 
        * Gets or sets the semi_continuous lower bound of this ISemiContVar.
        */
        double SemiContLB { get; set; }
    }
}
