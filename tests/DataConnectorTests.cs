/*
 * Tests GalleryDataConnector directly against the site's database. Update inserts new items and
 * changes saved ones. Items are read back by id or Guid, listed in full, filtered with an SQL tail
 * and its parameters, or paged. Items are deleted by the item itself, its id, its Guid as a
 * string, or the Guid. Titles carry a per-test prefix so that rows left by other tests do not
 * disturb the filters.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Coding4Fun.Web.Gallery;
using Xunit;
using GalleryItem = Coding4Fun.Web.Gallery.Gallery;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class DataConnectorTests
    {
        readonly Site m_Site;

        public DataConnectorTests(Site site)
        {
            m_Site = site;
        }

        static GalleryItem Saved(GalleryDataConnector connector, string title)
        {
            var item = new GalleryItem { Title = title, Description = "d", AccessRoles = "*", Created = new DateTime(2026, 3, 4, 5, 6, 7), CreatedBy = "c", Modified = new DateTime(2026, 3, 4, 5, 6, 7), ModifiedBy = "m" };
            // Updating a new item inserts it and writes the new identity and Guid back onto the
            // same object.
            connector.Update(item);
            return item;
        }

        [Fact]
        public void UpdateInsertsANewItemAndReadsBackItsIdentityAndGuidThenChangesIt()
        {
            m_Site.As(null, () =>
            {
                var connector = new GalleryDataConnector();
                GalleryItem first = Saved(connector, "connector-first"), second = Saved(connector, "connector-second");
                Assert.True(first.Id > 0);
                // Two inserts in a row take consecutive identity values.
                Assert.Equal(first.Id + 1, second.Id);
                Assert.NotEqual(Guid.Empty, first.Guid);
                Assert.NotEqual(first.Guid, second.Guid);

                first.Title = "connector-changed";
                first.Modified = new DateTime(2027, 1, 2, 3, 4, 5);
                connector.Update(first);
                GalleryItem read = connector.GetItemById(first.Id);
                Assert.Equal("connector-changed", read.Title);
                Assert.Equal(new DateTime(2027, 1, 2, 3, 4, 5), read.Modified);
                // Update changes Modified but leaves Created as it was first stored.
                Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), read.Created);
                Assert.Equal(first.Guid, read.Guid);
                Assert.Equal(second.Id, connector.GetItemByGuid(second.Guid).Id);
            });
        }

        [Fact]
        public void GetItemsListsFiltersAndPages()
        {
            m_Site.As(null, () =>
            {
                var connector = new GalleryDataConnector();
                int before = connector.GetItems().Count;
                int[] ids = Enumerable.Range(0, 4).Select(i => Saved(connector, "connector-page" + i).Id).ToArray();
                Assert.Equal(before + 4, connector.GetItems().Count);

                // The second parameter is named "b" without @ and still binds to @b.
                var found = connector.GetItems("WHERE [GalleryTitle]=@a OR [GalleryTitle]=@b ORDER BY [GalleryId] DESC", new[] { new SqlParameter("@a", "connector-page1"), new SqlParameter("b", "connector-page3") });
                Assert.Equal(new[] { ids[3], ids[1] }, found.Select(g => g.Id).ToArray());

                var page = connector.GetItems(before + 2, 2);
                // The start position counts from 1 in id order. With before = 10, the new rows are
                // positions 11 to 14, so starting at 12 with a count of 2 gives ids[1] and ids[2].
                Assert.Equal(new[] { ids[1], ids[2] }, page.Select(g => g.Id).ToArray());
                // A start past the last row gives an empty list, and unknown ids and Guids give
                // null.
                Assert.Empty(connector.GetItems(before + 10, 2));
                Assert.Null(connector.GetItemById(-5));
                Assert.Null(connector.GetItemByGuid(Guid.NewGuid()));
            });
        }

        [Fact]
        public void DeleteByItemIdAndGuid()
        {
            m_Site.As(null, () =>
            {
                var connector = new GalleryDataConnector();
                GalleryItem[] items = Enumerable.Range(0, 4).Select(i => Saved(connector, "connector-delete" + i)).ToArray();
                connector.Delete(items[0]);
                connector.Delete(items[1].Id);
                connector.Delete(items[2].Guid.ToString());
                connector.Delete(items[3].Guid);
                Assert.All(items, item => Assert.Null(connector.GetItemById(item.Id)));
                // A string that is not a Guid throws FormatException.
                Assert.Throws<FormatException>(() => connector.Delete("not a guid"));
            });
        }
    }
}
