using System;
using System.IO;
using Melvitia.LiteDatabase;
using Melvitia.LiteDatabase.Contracts.Exceptions;
using Xunit;

namespace Melvitia.LiteDatabase.Tests;

public sealed class LiteDatabaseFactoryTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "mld-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_folder))
        {
            Directory.Delete(_folder, true);
        }
    }

    private sealed class Entry
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;
    }

    [Fact]
    public void DirectDatabase_CreatesItsFolderAndKeepsDocumentsAcrossOpens()
    {
        var location = Path.Combine(_folder, "sub", "store.db");
        var factory = new LiteDatabaseFactory();
        using (var db = factory.CreateDirectLiteDatabaseForLocation(location))
        {
            db.GetCollection<Entry>("entries").Insert(new Entry { Id = 1, Name = "one" });
        }

        using (var db = factory.CreateLiteDatabaseForLocation(location))
        {
            Assert.Equal("one", db.GetCollection<Entry>("entries").FindById(1).Name);
        }
    }

    [Fact]
    public void AFileThatIsNoDatabase_IsReportedWithItsLocation()
    {
        Directory.CreateDirectory(_folder);
        var location = Path.Combine(_folder, "bad.db");
        File.WriteAllBytes(location, new byte[8192]);
        var ex = Assert.Throws<LiteDatabaseOpenException>(() => new LiteDatabaseFactory().CreateDirectLiteDatabaseForLocation(location));
        Assert.Equal(location, ex.DatabaseLocation);
    }
}
