/*
 * Holds a theatre decoration deck: the ids of one stage, wall, floor and chair, plus an array of
 * interior ids. The index properties turn those ids into positions in UserStatus lists, the plain
 * ones against the player's own lists and the friend ones against the friend lists, so each result
 * depends on what is loaded at call time. Setting resets the deck to empty. The array constructor,
 * Clone and Copy each allocate a fresh interior array, so a deck built this way does not share its
 * array with its source.
 */
using System;
using System.Collections.Generic;

public class TheatreDeckData
{
	public class SkillBonus
	{

		public float[] skill;
		public float[] series;
	}

	public int stageId;
	public int wallId;
	public int floorId;
	public int chairId;
	public int[] interiorId;

	/// <summary>
	/// Leaves interiorId null, so call Setting or Copy before using the interior lookups, Clone, or
	/// Copy from this object.
	/// </summary>
	public TheatreDeckData() {}

	/// <summary>
	/// Copies the interior ids element by element; interiorId_ must not be null.
	/// </summary>
	public TheatreDeckData(int stageId_, int wallId_, int floorId_, int chairId_, int[] interiorId_) {
		this.stageId = stageId_;
		this.wallId = wallId_;
		this.floorId = floorId_;
		this.chairId = chairId_;
		this.interiorId = new int[interiorId_.Length];
		for(int i = 0; i < interiorId_.Length; ++i){
			this.interiorId[i] = interiorId_[i];
		}
	}

	/// <summary>
	/// Returns the position of the first stage entry whose id matches, or -1 if none matches. It
	/// returns 0 when the list is not loaded, the same value as a match at the first position.
	/// Wall, floor and chair follow the same rule.
	/// </summary>
	public int stageIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance ().stageList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.stageId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int wallIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance ().wallList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.wallId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int floorIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance ().floorList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.floorId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int chairIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance ().chairList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.chairId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	/// <summary>
	/// Returns one index per interior slot. A slot is -1 when its id is 0 or -1, or the list is not
	/// loaded. Any other id not found in the list keeps the array default of 0.
	/// </summary>
	public int[] interiorIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance ().interiorList;
			int[] interiorIdry = new int[this.interiorId.Length];
			if(list == null){
				for(int i = 0; i < this.interiorId.Length; ++i){
					interiorIdry[i] = -1;
				}
				return interiorIdry;
			}
			// Example with list ids [7, 9]: interiorId [9, 0, 5] gives [1, -1, 0].
			for(int i = 0; i < this.interiorId.Length; ++i){
				if(this.interiorId[i] == 0 || this.interiorId[i] == -1){
					interiorIdry[i] = -1;
					continue;
				}

				foreach (AvatarData dat in list) {
					if(dat.id == this.interiorId[i]) {
						interiorIdry[i] = list.IndexOf (dat);
						break;
					}
				}
			}
			return interiorIdry;
		}
	}
	/// <summary>
	/// The friend lookups apply the same rules to the friend lists, using this deck's own ids.
	/// </summary>
	public int friendStageIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance().friendStageList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.stageId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int friendWallIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance().friendWallList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.wallId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int friendFloorIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance().friendFloorList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.floorId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	public int friendChairIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance().friendChairList;
			if(list == null){
				return 0;
			}
			foreach (AvatarData dat in list) {
				if(dat.id == this.chairId) return list.IndexOf (dat);
			}
			return -1;
		}
	}
	/// <summary>
	/// Same -1 and 0 rules as interiorIdx, applied against friendInteriorList.
	/// </summary>
	public int[] friendInteriorIdx {
		get {
			List<AvatarData> list = UserStatus.GetInstance().friendInteriorList;
			int[] interiorIdry = new int[this.interiorId.Length];
			if( list == null ){
				for(int i = 0; i < this.interiorId.Length; ++i){
					interiorIdry[i] = -1;
				}
				return interiorIdry;
			}
			for(int i = 0; i < this.interiorId.Length; ++i){
				if(this.interiorId[i] == 0 || this.interiorId[i] == -1){
					interiorIdry[i] = -1;
					continue;
				}

				foreach (AvatarData dat in list) {
					if(dat.id == this.interiorId[i]) {
						interiorIdry[i] = list.IndexOf (dat);
						break;
					}
				}
			}
			return interiorIdry;
		}
	}

	/// <summary>
	/// Resets to an empty deck with 12 interior slots set to -1. The index lookups treat -1, like
	/// 0, as an empty slot.
	/// </summary>
	public void Setting()
	{
		stageId = 0;
		wallId = 0;
		floorId = 0;
		chairId = 0;
		// Always twelve slots, whatever the length of the previous array.
		interiorId = new int[12];
		for( int idx = 0; idx < interiorId.Length; idx++ ) {
			interiorId[idx] = -1;
		}
	}

	/// <summary>
	/// Deep copy: the new deck gets its own interior array. interiorId must already be set.
	/// </summary>
	public TheatreDeckData Clone()
	{
		TheatreDeckData _data = new TheatreDeckData();
		_data.stageId = this.stageId;
		_data.wallId = this.wallId;
		_data.floorId = this.floorId;
		_data.chairId = this.chairId;
		_data.interiorId = new int[this.interiorId.Length];
		for(int i = 0; i < this.interiorId.Length; ++i)
		{
			_data.interiorId[i] = this.interiorId[i];
		}
		return _data;
	}

	/// <summary>
	/// Overwrites this deck from data_ with a newly allocated array, so data_'s interior array is
	/// not shared afterwards.
	/// </summary>
	public void Copy(TheatreDeckData data_)
	{
		this.stageId = data_.stageId;
		this.wallId = data_.wallId;
		this.floorId = data_.floorId;
		this.chairId = data_.chairId;
		this.interiorId = new int[data_.interiorId.Length];
		for(int i = 0; i < data_.interiorId.Length; ++i)
		{
			this.interiorId[i] = data_.interiorId[i];
		}
	}
}
