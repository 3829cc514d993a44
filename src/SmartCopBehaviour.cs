/*
 * Activates one cop model for a SmartCopType. TimeCop shows TimeCopModel, and SwatCop or any other
 * value shows SwatCopModel.
 */
using Config;
using UnityEngine;

public class SmartCopBehaviour : MonoBehaviour
{
	public GameObject SwatCopModel, TimeCopModel;

	public void SetCopType(SmartCopType copType)
	{
		switch (copType)
		{
			case SmartCopType.TimeCop:
				TimeCopModel.SetActive(true);
				SwatCopModel.SetActive(false);
				break;
			case SmartCopType.SwatCop:
			default:
				TimeCopModel.SetActive(false);
				SwatCopModel.SetActive(true);
				break;
		}
	}
}
