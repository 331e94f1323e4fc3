/*
 * Contract for reading, replacing and saving a Transformation configuration, each step reporting
 * success as a bool.
 */
namespace ReportETLConfigure.Interfaces

{
    using ReportETLConfigure.DB;

    using ReportETLConfigure.ETL;



    public interface IBomETLConfigure
    {
        bool TryGetTransformation(out Transformation trs);

        bool TrySetTransformation(Transformation trs);

        bool SaveConfiguration();
    }

}
