/*
 * Wraps a raw key/value view model from catalogue JSON, pulling out type, ref and category at
 * construction and exposing the rest by key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Item{
	
	protected Dictionary<string, object> viewModel;
	protected string type;
	protected string _Ref;
	protected string category;

	public Item(Dictionary<string,object> vm){
		viewModel = vm;
		// All three keys must be present with non-null values, or the dictionary lookup or
		// ToString throws.
		type = vm["type"].ToString();
		_Ref = vm["ref"].ToString();
		category = vm["category"].ToString();
	}

	public string Type{
		get{return type;}
	}

	public string Ref{
		get{return _Ref;}
	}

	public string Category{
		get{return category;}
	}

	public bool ContainsKey(string key){
		return viewModel.ContainsKey(key);
	}

	public bool ContainsKeyAndValueNotNull(string key){
		return viewModel.ContainsKeyAndValueNotNull(key);
	}

	/// <summary>
	/// Builds a new dictionary holding the same value objects, so nested values stay shared with
	/// this item.
	/// </summary>
	public Dictionary<string, object> DuplicateViewModel(){
		Dictionary<string, object> result = new Dictionary<string, object>();
		foreach (var entryPair in viewModel){
			result[entryPair.Key] = entryPair.Value;
		}
		return result;
	}

	[IndexerName("ItemIndexer")]
	public object this[string key]{
		get{return viewModel[key];}
	}
}
