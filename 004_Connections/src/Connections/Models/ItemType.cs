/*
 * Selectable item type with an integer Id, used to match saved selections against the loaded list.
 */
namespace Connections.Models;

public class ItemType
{
	public int Id { get; set; }
	public string Name { get; set; } = string.Empty;
	public string SystemPrototype { get; set; } = string.Empty;
	
	public ItemType() { }
	
	public ItemType(int id, string name, string systemPrototype)
	{
		Id = id;
		Name = name;
		SystemPrototype = systemPrototype;
	}
}
