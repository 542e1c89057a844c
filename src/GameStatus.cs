/*
 * Holds a snapshot of player and game progress as a flat set of public float fields, marked
 * Serializable so a serializer can write and read it as one object. Its only constructor copies 28
 * of the 104 fields from a GameStatusScript's matching members that end in float: CanLoad plus
 * every field from PlayerSelected through GalleryStagesPurchased. All other fields keep the float
 * default of 0 unless assigned after construction.
 */
using System;
using UnityEngine;


/// <summary>
/// Serializable marks the class for serialization of its public fields, so renaming or retyping a
/// field changes what a serializer writes and reads for it.
/// </summary>
[Serializable]
public class GameStatus 
{
  // HP, Goal und Score des Players
  public float PlayerHealthPoints;
  /// <summary>
  /// Every value here is a float, even those named like counts, keys or switches. None of the
  /// fields before CanLoad is set by the constructor.
  /// </summary>
  public float PlayerArmorPoints;
  public float PlayerScorePoints;
  public float PlayerExperiencePoints;
  public float PlayerLevelPoints;
  public float PlayerStage;
  public float PlayerAttack;
  public float PlayerDefense;
  public float PlayerMunition;
  public float PlayerMunitionB;
  public float PlayerMunitionC;
  public float PlayerMunitionD;
  public float PlayerMunitionE;
  public float PlayerMunitionType;
  public float PlayerMunitionTypeB;
  public float PlayerMunitionTypeC;
  public float PlayerMunitionTypeD;
  public float PlayerMunitionTypeE;
  public float unlockGalleryfloat;
  public float KeyA;
  public float KeyB;
  public float KeyC;
  public float KeyD;
  public float KeyE;
  public float KeyF;
  public float KeyG;
  public float KeyH;
  public float KeyI;
  public float KeyJ;
  public float KeyK;
  public float KeyL;
  public float KeyM;
  public float KeyZ;
  public float KeyN;
  public float BossB;
  public float BossC;
  public float BossExtra;
  public float OnStage;
  public float MoveStagesSpawn;
  public float UnlockGalleryV2;
  public float StatueBonus;
  /// <summary>
  /// CanLoad is the only field above PlayerSelected that the constructor fills, taken from
  /// canLoadfloat.
  /// </summary>
  public float CanLoad;
  public float BossSlime;
  public float PlayerNextLevel;
  public float MunitionActive;
  public float MaxMunitionActive;
  public float OrbesPoints;
  public float HPMejora;
  public float DefMejora;
  public float ATKMejora;
  public float BulletMejora;
  public float BossA;
  public float BossCV2;
  public float BossBV2;
  public float BossBonusV2;
  public float BossSlimeV2;
  public float Costume;
  public float CostumeDress;
  public float KeyCostumeDress;
  public float KeyLockerCostumeDress;
  public float BlockedAStageA;
  public float BlockedBStageA;
  public float BlockedCStageA;
  public float MiniMapZoneA;
  public float MiniMapZoneB;
  public float MiniMapZoneC;
  public float MiniMapWallA;
  public float MiniMapWallB;
  public float MiniMapWallC;
  public float StageCWallA;
  public float StageCWallB;
  public float StageCBloqueoA;
  public float WRA;
  public float WRB;
  public float WRC;
  public float WRD;
  /// <summary>
  /// This field and the 26 after it, through GalleryStagesPurchased, are each copied from the
  /// source member with the same name plus a float suffix.
  /// </summary>
  public float PlayerSelected;
  public float StageSelected;
  public float PanelSelected;
  public float Player3Purchased;
  public float StageDPurchased;
  public float StageEPurchased;
  public float StageFPurchased;
  public float Panel2Purchased;
  public float Panel3Purchased;
  public float OrbeRecoveryPurchased;
  public float MunitionTypePurchased;
  public float MunitionAmountPurchased;
  public float OrbeEXPPurchased;
  public float EXPProduccionPurchased;
  public float EnemySpeedPurchased;
  public float PlayerSpeedPurchased;
  public float RecoveryZonePurchased;
  public float ShieldPurchased;
  public float Enemy2SelectPurchased;
  public float Enemy3SelectPurchased;
  public float PlayerALevelPurchased;
  public float PlayerBLevelPurchased;
  public float PlayerCLevelPurchased;
  public float GalleryAPurchased;
  public float GalleryBPurchased;
  public float GalleryCPurchased;
  public float GalleryStagesPurchased;
  /// <summary>
  /// MusicOn is the last field and is not copied by the constructor, so a status built from a
  /// GameStatusScript holds 0 here until it is set.
  /// </summary>
  public float MusicOn;


  /// <summary>
  /// Copies values one by one with no conversion or checks; the assignments are independent, so
  /// their order does not matter. A value added to GameStatusScript needs both a field and an
  /// assignment here to be carried into the snapshot.
  /// </summary>
  public GameStatus(GameStatusScript saveGameStatusScript)
  {
    CanLoad = saveGameStatusScript.canLoadfloat;
    PlayerSelected = saveGameStatusScript.PlayerSelectedfloat;
    StageSelected = saveGameStatusScript.StageSelectedfloat;
    PanelSelected = saveGameStatusScript.PanelSelectedfloat;
    Player3Purchased = saveGameStatusScript.Player3Purchasedfloat;
    StageDPurchased = saveGameStatusScript.StageDPurchasedfloat;
    StageEPurchased = saveGameStatusScript.StageEPurchasedfloat;
    StageFPurchased = saveGameStatusScript.StageFPurchasedfloat;
    Panel2Purchased = saveGameStatusScript.Panel2Purchasedfloat;
    Panel3Purchased = saveGameStatusScript.Panel3Purchasedfloat;
    OrbeRecoveryPurchased = saveGameStatusScript.OrbeRecoveryPurchasedfloat;
    MunitionTypePurchased = saveGameStatusScript.MunitionTypePurchasedfloat;
    MunitionAmountPurchased = saveGameStatusScript.MunitionAmountPurchasedfloat;
    OrbeEXPPurchased = saveGameStatusScript.OrbeEXPPurchasedfloat;
    EXPProduccionPurchased = saveGameStatusScript.EXPProduccionPurchasedfloat;
    EnemySpeedPurchased = saveGameStatusScript.EnemySpeedPurchasedfloat;
    PlayerSpeedPurchased = saveGameStatusScript.PlayerSpeedPurchasedfloat;
    RecoveryZonePurchased = saveGameStatusScript.RecoveryZonePurchasedfloat;
    ShieldPurchased = saveGameStatusScript.ShieldPurchasedfloat;
    Enemy2SelectPurchased = saveGameStatusScript.Enemy2SelectPurchasedfloat;
    Enemy3SelectPurchased = saveGameStatusScript.Enemy3SelectPurchasedfloat;
    PlayerALevelPurchased = saveGameStatusScript.PlayerALevelPurchasedfloat;
    PlayerBLevelPurchased = saveGameStatusScript.PlayerBLevelPurchasedfloat;
    PlayerCLevelPurchased = saveGameStatusScript.PlayerCLevelPurchasedfloat;
    GalleryAPurchased = saveGameStatusScript.GalleryAPurchasedfloat;
    GalleryBPurchased = saveGameStatusScript.GalleryBPurchasedfloat;
    GalleryCPurchased = saveGameStatusScript.GalleryCPurchasedfloat;
    GalleryStagesPurchased = saveGameStatusScript.GalleryStagesPurchasedfloat;
  }



}
