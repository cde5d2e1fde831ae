/*
 * Tells CsvHelper how IDCardModel properties line up with CSV columns, so reading or writing
 * records uses these header names instead of the property names.
 */
using CsvHelper.Configuration;
using WeltaTra.Models;

namespace WeltaTra.Models
{
    public class IDCSVHeader: ClassMap<IDCardModel>
    {
        public IDCSVHeader()
        {
            Map(m => m.FirstName).Name("FirstName");
            Map(m => m.LastName).Name("LastName");
            // The Status property is stored under the spaced header "Validation Status", so CSV
            // files must use that exact name for it.
            Map(m => m.Status).Name("Validation Status");
            Map(m => m.DOB).Name("DOB");
            Map(m => m.Address).Name("Address");
            Map(m => m.City).Name("City");
            Map(m => m.State).Name("State");
            Map(m => m.Zip).Name("Zip");
            Map(m => m.LIC).Name("LIC");
            Map(m => m.Expiration).Name("Expiration");
            Map(m => m.Portrait).Name("Portrait");
            Map(m => m.FullIDImage).Name("Full ID Image");
            Map(m => m.Sex).Name("Sex");
            Map(m => m.Height).Name("Height");
            Map(m => m.Weight).Name("Weight");
            Map(m => m.Eyes).Name("Eyes");
            Map(m => m.Class).Name("Class");
            Map(m => m.ClassEnd).Name("ClassEnd");
            Map(m => m.Rest).Name("Rest");
            Map(m => m.Iss).Name("Iss");
            Map(m => m.DD).Name("DD");
            // These three path properties get no Name call, so CsvHelper falls back to the
            // property name as the column header.
            Map(m => m.PathPortrait);
            Map(m => m.PathBack);
            Map(m => m.PathFront);
        }
    }
}
