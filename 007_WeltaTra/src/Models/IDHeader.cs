/*
 * Pairs ID card fields with header label text in IDHeader and with a default show or hide flag in
 * IDHeaderVisibility, which callers can change per instance.
 */
namespace WeltaTra.Models
{
    public static class IDHeader
    {
        // properties
        public static string FirstName => "FirstName";
        public static string LastName => "LastName";
        public static string Status => "Status";
        public static string DOB => "DOB";
        public static string Address => "Address";
        public static string State => "State";
        public static string Zip => "Zip";
        public static string City => "City";
        public static string LIC => "LIC";
        public static string Expiration => "Expiration";
        public static string Portrait => "Portrait";
        /// <summary>
        /// This is the only label that differs from its property name; it adds spaces for display,
        /// so code that matches labels to property names must handle it separately.
        /// </summary>
        public static string FullIDImage => "Full ID Image";
        public static string Sex => "Sex";
        public static string Height => "Height";
        public static string Weight => "Weight";
        public static string Eyes => "Eyes";
        public static string Class => "Class";
        public static string ClassEnd => "ClassEnd";
        public static string Rest => "Rest";
        public static string Iss => "Iss";
        public static string DD => "DD";
    }

    public class IDHeaderVisibility
    {
        // properties
        public bool FirstName { get; set; } = true;
    public bool LastName { get; set; } = true;
    public bool DOB { get; set; } = true;
    public bool Address { get; set; } = true;
    public bool City { get; set; } = true;
    public bool State { get; set; } = true;
    public bool Zip { get; set; } = true;
    public bool LIC { get; set; } = true;
    public bool Expiration { get; set; }
    public bool Portrait { get; set; } = false;
    public bool FullIDImage { get; set; }

    public bool Sex { get; set; }
    public bool Height { get; set; }
    public bool Weight { get; set; }
    public bool Eyes { get; set; }
    public bool Class { get; set; }
    public bool ClassEnd { get; set; }
    public bool Rest { get; set; }
    public bool Iss { get; set; }
    public bool DD { get; set; }
    }
}
