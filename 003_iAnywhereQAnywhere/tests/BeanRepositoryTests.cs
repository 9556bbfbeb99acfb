/*
 * Checks the database-backed BeanRepository from BeanRepositoryFactoryDB. The constructor creates
 * the items and labels tables through CustomStatement and adds bolt, nut and gear, so every test
 * starts from the same three rows. All drains an enumerator, Names reduces beans to names, and Get
 * fetches one item by key. Each test then drives one group of repository calls and checks the rows
 * that remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using iAnywhere.QAnywhere.ClientImpl;
using Xunit;

/// <summary>
/// Its properties carry the same names as the items columns.
/// </summary>
public class Item
{
	public long Id { get; set; }
	public string Name { get; set; }
	public long Qty { get; set; }
	public byte[] Data { get; set; }
}

public class LabelledItem
{
	public long Id { get; set; }
	public string Name { get; set; }
	public string Label { get; set; }
}

// Each test works on a database file of its own, through the factory over the stand-in.
public class BeanRepositoryTests : IDisposable
{
	private readonly string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	private readonly BeanRepositoryFactoryDB factory;
	/// <summary>
	/// The alias t is what expressions such as t.Qty and joins such as l.ItemId = t.Id refer to. Id
	/// is the key that Get, Update and Remove match on.
	/// </summary>
	private readonly SchemaHelper itemsTable = new SchemaHelper { TableName = "items", CorrelationName = "t", Keys = new[] { "Id" } };
	private readonly BeanRepository items;

	public BeanRepositoryTests()
	{
		factory = new BeanRepositoryFactoryDB("Data Source=" + file);
		items = factory.CreateBeanRepository(itemsTable, typeof(Item), typeof(Item));
		items.CustomStatement("create table items (Id INTEGER primary key, Name TEXT, Qty INTEGER, Data BLOB)", null, false);
		items.CustomStatement("create table labels (ItemId INTEGER, Label TEXT)", null, false);
		// Item 1 gets steel and item 3 gets brass, bound through the ? parameter. Item 2 has no
		// label, which the outer join test relies on.
		items.CustomStatement("insert into labels values (1, 'steel'), (3, ?)", new object[] { "brass" }, false);
		items.Add(new Item { Id = 1, Name = "bolt", Qty = 5 });
		items.Add(new Item { Id = 2, Name = "nut", Qty = 0, Data = new byte[] { 1, 2, 3 } });
		items.Add(new Item { Id = 3, Name = "gear", Qty = 5 });
	}

	public void Dispose()
	{
		File.Delete(file);
	}

	private static ArrayList All(IEnumerator beans)
	{
		ArrayList all = new ArrayList();
		while (beans.MoveNext())
		{
			all.Add(beans.Current);
		}
		return all;
	}

	private static List<string> Names(IEnumerator beans)
	{
		List<string> names = new List<string>();
		foreach (object bean in All(beans))
		{
			// A LabelledItem with no label yields its name and a slash with nothing after it,
			// since concatenating null adds nothing.
			names.Add(bean is Item ? ((Item)bean).Name : ((LabelledItem)bean).Name + "/" + ((LabelledItem)bean).Label);
		}
		return names;
	}

	private Item Get(long id)
	{
		Item item = new Item { Id = id };
		items.Get(item);
		return item;
	}

	[Fact]
	public void AddedBeanIsFoundByItsKey()
	{
		Item nut = Get(2);
		Assert.Equal("nut", nut.Name);
		Assert.Equal(new byte[] { 1, 2, 3 }, nut.Data);
		Assert.Throws<NotFoundException>(() => Get(9));
		// An absent key throws NotFoundException, and adding an existing key throws
		// BeanRepositoryException.
		Assert.Throws<BeanRepositoryException>(() => items.Add(new Item { Id = 1, Name = "again" }));
	}

	[Fact]
	public void UpdateByObjectAndByExpression()
	{
		Item bolt = Get(1);
		bolt.Name = "screw";
		items.Update(bolt);
		// Sets Qty to Qty + 10 for Id 1 only: bolt goes from 5 to 15 while gear keeps 5.
		items.Update(new[] { "Qty" }, new[] { "Qty + ?" }, new object[] { 10L }, new FilterByKeys(new[] { "Id" }), new object[] { 1L });
		Assert.Equal("screw", Get(1).Name);
		Assert.Equal(15, Get(1).Qty);
		Assert.Equal(5, Get(3).Qty);
	}

	[Fact]
	public void UpsertAddsAnAbsentBeanAndUpdatesAPresentOne()
	{
		items.Upsert(new Item { Id = 4, Name = "washer" });
		items.Upsert(new Item { Id = 1, Name = "rivet" });
		Assert.Equal("washer", Get(4).Name);
		Assert.Equal(new[] { "rivet", "nut", "gear", "washer" }, Names(items.GetAll()));
	}

	[Fact]
	public void RemoveByObjectAndByFilter()
	{
		items.Remove(new Item { Id = 1 });
		// Removes the one row with Qty 0, nut, which leaves gear once bolt has gone by object.
		items.Remove(new FilterByCondition("Qty = ?", 0, null), new object[] { 0L });
		Assert.Equal(new[] { "gear" }, Names(items.GetAll()));
	}

	[Fact]
	public void QueriesByEachKindOfFilter()
	{
		Assert.Equal(new[] { "nut" }, Names(items.GetByFilter(new FilterByKeys(new[] { "Id" }), new object[] { 2L })));
		Assert.Equal(new[] { "gear", "bolt" }, Names(items.GetByFilter(new FilterByCondition("Qty > ?", 0, new[] { "Name desc" }), new object[] { 0L })));
		Assert.Equal(new[] { "gear" }, Names(items.GetByFilter(new FilterBySelector("l.ItemId = t.Id and l.Label = ?", ", labels l"), new object[] { "brass" })));
		// With notIn true this selects items whose Id is not among those with Qty > 0, which
		// leaves nut. The subselect's parameter is passed again with the outer query.
		Filter notStocked = items.GetSubSelect(new FilterByCondition("Qty > ?", 0, null), new object[] { 0L }, "Id", "Id", 0, true);
		Assert.Equal(new[] { "nut" }, Names(items.GetByFilter(notStocked, new object[] { 0L })));
		Assert.Equal("bolt", ((Item)items.GetFirstByFilter(new FilterByCondition("Qty > ?", 0, new[] { "Name" }), new object[] { 0L })).Name);
		Assert.Throws<NotFoundException>(() => items.GetFirstByFilter(new FilterByCondition("Qty > ?", 0, null), new object[] { 9L }));

		// A repository built with a base filter applies it to every read. GetAll therefore skips
		// nut, and a key lookup for nut finds nothing.
		BeanRepository stocked = factory.CreateBeanRepository(new[] { itemsTable }, typeof(Item), typeof(Item), new FilterByCondition("Qty > 0", 0, null));
		Assert.Equal(new[] { "bolt", "gear" }, Names(stocked.GetAll()));
		Assert.Empty(Names(stocked.GetByFilter(new FilterByKeys(new[] { "Id" }), new object[] { 2L })));

		SchemaHelper labels = new SchemaHelper { TableName = "labels", CorrelationName = "l", IncludeReadableProps = new[] { "Label" },
		                                         IncludeWritableProps = new[] { "Label" }, JoinType = JoinTypeType.LOJ, JoinCondition = "l.ItemId = t.Id" };
		SchemaHelper names = new SchemaHelper { TableName = "items", CorrelationName = "t", Keys = new[] { "Id" },
		                                        IncludeReadableProps = new[] { "Name" }, IncludeWritableProps = new[] { "Name" } };
		// The labels schema joins by left outer join on l.ItemId = t.Id, so nut stays in the
		// result with a null label.
		BeanRepository labelled = factory.CreateBeanRepository(new[] { names, labels }, typeof(LabelledItem), typeof(LabelledItem), null);
		Assert.Equal(new[] { "bolt/steel", "nut/", "gear/brass" }, Names(labelled.GetAll()));
	}

	[Fact]
	public void ValuesScalarsAndBytes()
	{
		// Distinct gives 5 and 0 once each; without it all three rows come back.
		Assert.Equal(new object[] { 5L, 0L }, All(items.GetValues("t.Qty", null, null, true)).ToArray());
		Assert.Equal(new object[] { 5L, 0L, 5L }, All(items.GetValues("t.Qty", null, null, false)).ToArray());
		Assert.Equal(2L, items.GetScalar("count(*)", new FilterByCondition("Qty = ?", 0, null), new object[] { 5L }));
		byte[] dest = new byte[3];
		Assert.Equal(3, items.GetBytes("t.Data", new FilterByKeys(new[] { "Id" }), new object[] { 2L }, 0, 3, dest));
		Assert.Equal(new byte[] { 1, 2, 3 }, dest);
		// bolt has no Data, and GetBytes returns -1 for it instead of a count.
		Assert.Equal(-1, items.GetBytes("t.Data", new FilterByKeys(new[] { "Id" }), new object[] { 1L }, 0, 3, dest));
		// Values follow the filter's key order: Id 2, then Name nut.
		Assert.Equal(new object[] { 2L, "nut" }, items.ExtractValues(new FilterByKeys(new[] { "Id", "Name" }), Get(2)));
	}

	[Fact]
	public void CustomStatementRunsAndReportsFailure()
	{
		items.CustomStatement("update items set Qty = ? where Id = ?", new object[] { 9L, 2L }, false);
		Assert.Equal(9, Get(2).Qty);
		Assert.Throws<BeanRepositoryException>(() => items.CustomStatement("update nowhere set Qty = 1", null, false));
	}

	[Fact]
	public void ListenersHearChangesAndAVetoLeavesTheTable()
	{
		List<ChangeEventType> heard = new List<ChangeEventType>();
		items.AddChangeListener(evt => heard.Add(evt.Type));
		items.Upsert(new Item { Id = 4, Name = "washer" });
		Assert.Equal(new[] { ChangeEventType.ADD, ChangeEventType.UPSERT }, heard);
		items.AddVetoableChangeListener(evt => { throw new ChangeVetoException("kept"); });
		// Remove with a null filter aims at every row. The veto surfaces as
		// BeanRepositoryException, all four rows stay, and the change listener hears nothing more.
		Assert.Throws<BeanRepositoryException>(() => items.Remove(null, null));
		Assert.Equal(4, Names(items.GetAll()).Count);
		Assert.Equal(2, heard.Count);
	}
}
