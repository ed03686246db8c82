/*
 * Catalogue item that also carries a held quantity and timing traits read from its view model,
 * with absent or null traits falling back to 0 or DateUnset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : Item{

	protected int quantity;
	public InventoryItem(Dictionary<string, object> vm) : base(vm){
		if(vm.ContainsKeyAndValueNotNull("quantity")){
			quantity = Convert.ToInt32(vm["quantity"]);
		}else{
			quantity = 0;
		}
	}

	public int Quantity{
		get{
			return quantity;
		}
	}

	public double ExpiresAt{
		get{
			var timeUnset = ItemConstants.DateUnset;
			if(viewModel.ContainsKeyAndValueNotNull("expires_at")){
				string expires_at = viewModel["expires_at"].ToString();
                DateTime time;
                // A date string becomes the seconds left until that time, measured from the game
                // clock's UtcNow. Otherwise the value is read as a number, and text that is
                // neither gives DateUnset.
                if (DateTime.TryParse(expires_at, out time))
                {
                    timeUnset = (Singleton<BingoPop>.Instance.time.StringToDateTime(expires_at) - Singleton<BingoPop>.Instance.time.UtcNow()).TotalSeconds;
                }
                else if (!Double.TryParse(expires_at, out timeUnset))
				{
					timeUnset = ItemConstants.DateUnset;
				}	
			} 
			return timeUnset;
		}
	}

	public double ActivatedAt{
		get{
			if(viewModel.ContainsKeyAndValueNotNull("activated_at")){
				return Convert.ToDouble(viewModel["activated_at"]);
			}
			return ItemConstants.DateUnset;
		}
	}

	public double ExpiresIn{
		get{
			// Subtracts the current Unix seconds from whatever ExpiresAt returned, including
			// DateUnset.
			return ExpiresAt - Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch();
		}
	}
}
