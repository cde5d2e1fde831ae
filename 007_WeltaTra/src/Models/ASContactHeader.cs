/*
 * Maps CsvHelper column headers to BizCardContactModel properties, so contact CSVs are read and
 * written with these header names.
 */
using CsvHelper.Configuration;

namespace WeltaTra.Models;

public class ASContactHeader : ClassMap<BizCardContactModel>
{
    public ASContactHeader()
    {
        Map(x => x.FirstName).Name("First Name");
        Map(x => x.LastName).Name("Last Name");
        Map(x => x.Title).Name("Title");
        Map(x => x.Company).Name("Company");
        Map(x => x.Address).Name("Address");
        // Header names are used exactly as written, such as the hyphenated E-mail and the
        // uppercase FAX.
        Map(x => x.Email).Name("E-mail");
        Map(x => x.OfficePhone).Name("Office Phone");
        Map(x => x.MobilePhone).Name("Mobile Phone");
        Map(x => x.Fax).Name("FAX");
        Map(x => x.Website).Name("Website");
        Map(x => x.Notes).Name("Notes");
    }
}
