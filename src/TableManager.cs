/*
 * Singleton holding the parsed game data tables. Each LoadTable_ method creates and parses its
 * table only while the field is null, so repeated calls keep the first result. Six methods load
 * fixed assets from the Tables folder under Resources, while the operation-wave, player and enemy
 * tables take a TextAsset from the caller. OnDestroy drops every reference, so a new instance
 * starts with nothing loaded.
 */
using UnityEngine;

//### TABLE 관려
//각종 컨텐츠 테이블 로드

public class TableManager : csSingleton<TableManager>
{
    /// <summary>
    /// ReportData.Start reads this table, so it must be loaded before then.
    /// </summary>
    public trPlayersStat m_playerStat = null; //플레이어의 능력치에 대한 테이블 buy에 사용
	public trEnemyStat m_enemyStat = null;

	public trOperationWave m_operation = null;
	public trStageInfo m_stageInfo = null;
	public trProductList m_productData = null;
	public trDropItems m_dropItems = null;
	public trDropItemTable m_dropItemTable = null;
	public trMissionObjectTable m_missionObjectTable = null;
	public trCharacterBuy m_charBuyTable = null;
	public trBossRuler m_bossRuler = null;

	public void LoadTable_BossRuler() //보스에 따른 조정 
	{
		// Resources.Load runs on every call, but the asset is parsed only the first time.
		TextAsset ta = (TextAsset)Resources.Load("Tables/난이도에따른보스의변화");

		if (m_bossRuler == null)
		{
			m_bossRuler = new trBossRuler();
			m_bossRuler.Load(ta);
		}
	}

	public void LoadTable_CharacterBuy() //캐릭터 구입용 별도 표 
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/캐릭터정의_판매용_골드용");

		if (m_charBuyTable == null)
		{
			m_charBuyTable = new trCharacterBuy();
			m_charBuyTable.Load(ta);
		}
	}

	public void LoadTable_MissionObject() //이벤트 모음
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/미션오브젝트정의");

		if (m_missionObjectTable == null)
		{
			m_missionObjectTable = new trMissionObjectTable();
			m_missionObjectTable.Load(ta);
		}
	}

	public void LoadTable_DropItems() //아이템 정의
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/드랍아이템");

		if (m_dropItems == null)
		{
			m_dropItems = new trDropItems();
			m_dropItems.Load(ta);
		}
	}

	public void LoadTable_DropItemTable() //아이템 각 확률 테이블
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/드랍아이템테이블");

		if (m_dropItemTable == null)
		{
			m_dropItemTable = new trDropItemTable();
			m_dropItemTable.Load(ta);
		}
	}



	public void LoadTable_ProductList() //상품 정의
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/상품구성_test");

		if (m_productData == null)
		{
			m_productData = new trProductList();
			m_productData.Load(ta);
		}
	}

	public void LoadTable_StageInfo() //스테이지 정의
	{
		TextAsset ta = (TextAsset)Resources.Load("Tables/스테이지구성");

		if (m_stageInfo == null)
		{
			m_stageInfo = new trStageInfo();
			m_stageInfo.Load(ta);
		}
	}

	/// <summary>
	/// Unlike the Resources-based loaders, the caller chooses the asset, and a later call with a
	/// different asset is ignored once the table exists.
	/// </summary>
	public void LoadTable_OperationWave(TextAsset ta) //파이널 리스트 출렁 운영용 표
	{
		if (m_operation == null)
		{
			m_operation = new trOperationWave();
			m_operation.Load(ta);
		}
	}

	public void LoadTable_Players(TextAsset ta) //플레이어들에 대한 능력 수치
	{
		if (m_playerStat == null)
		{
			m_playerStat = new trPlayersStat();
			m_playerStat.Load(ta);
		}
	}

	public void LoadTable_Enemies(TextAsset ta)  //몬스터들 능력정의 표
	{
		if (m_enemyStat == null)
		{
			m_enemyStat = new trEnemyStat();
			m_enemyStat.Load(ta);
		}
	}

	/// <summary>
	/// References are released before the base singleton teardown runs.
	/// </summary>
	protected override void OnDestroy()
	{
		m_operation = null;
		m_playerStat = null;
		m_enemyStat = null;
		m_stageInfo = null;
		m_productData = null;
		m_dropItems = null;
		m_dropItemTable = null;
		m_missionObjectTable = null;
		m_charBuyTable = null;
		m_bossRuler = null;
		base.OnDestroy();
	}
}
