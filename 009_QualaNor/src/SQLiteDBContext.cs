using Microsoft.EntityFrameworkCore;

namespace QualaNor
{
    /// <summary>
    /// SQLiteDBContext class to instantiate sqlite database.
    /// </summary>
    public class SQLiteDBContext : DbContext
    {
        /// <summary>
        /// Field holds db path value.
        /// </summary>
        private string _dbPath;
        /// <summary>
        /// Initializes a new instance of the <see cref="SQLiteDBContext"/> class.
        /// </summary>
        /// <param name="dbPath">string dbpath.</param>
        public SQLiteDBContext(string dbPath = "", bool ensureCreated = false)
        {
            // Must be set before EnsureCreated below, because that call triggers OnConfiguring,
            // which reads this path.
            _dbPath = dbPath;
            // Ensure the database and tables are created
            Database.EnsureCreated();

            // A second EnsureCreated finds the database present and does nothing further.
            if (ensureCreated)
            {
                Database.EnsureCreated();
            }
        }
        /// <summary>
        /// Gets or sets a systemSetting Entity.
        /// </summary>
        public DbSet<SystemSettings> SystemSettings { get; set; }

        /// <summary>
        /// Gets or sets profile entity.
        /// </summary>
        public DbSet<Profile> ScanProfiles { get; set; }

        /// <summary>
        /// Gets or sets ProfileSettings entity.
        /// </summary>
        public DbSet<ProfileSettings> ProfileSettings { get; set; }
        /// <summary>
        /// Tables for these two sets exist only if the database was first created with them; older
        /// files depend on manual creation.
        /// </summary>
        public DbSet<PrintTemplate> PrintTemplates { get; set; }
        public DbSet<PrintHistory> PrintHistories { get; set; }
        /// <summary>
        /// OnConfiguring method override to configure dbsetOptions
        /// </summary>
        /// <param name="options"></param>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // The path goes straight into the connection string; with the default empty path no
            // file is named.
            options.UseSqlite($"Data Source={_dbPath}");
        }
    }
}
