/*
 * Entity Framework Core context for the six Jump tables on PostgreSQL through Npgsql.
 * OnConfiguring reads the static ConnectionString, so that field must be set before any context
 * runs a query; JumpDAL and AccountController create one context per operation.
 */
using Jump.Model;
using Microsoft.EntityFrameworkCore;

namespace Jump.DAL.DataContext
{
    public class JumpDbContext : DbContext
    {
        // Program이 시작할 때 ConnectionStrings:Jump 값을 넣는다.
        public static string ConnectionString;

        public JumpDbContext()
        {
        }

        public DbSet<MCustomer> MCustomer { get; set; }
        public DbSet<MCustReg> MCustReg { get; set; }
        public DbSet<MCustTrain> MCustTrain { get; set; }
        public DbSet<MCodeItem> MCodeItem { get; set; }
        public DbSet<MCustCount> MCustCount { get; set; }
        public DbSet<Code_Sawon> Code_Sawon { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(ConnectionString);
        }
    }
}
