/*
 * Response types for the coin, diamond and lives shop queries, each carrying shop item info.
 */
using UnityEngine;

public class APIResCoinsInfo : APIResponse{
	public ItemsShopInfo itemsShopInfo;
}
public class APIResDiamondsInfo : APIResponse{
	public ItemsShopInfo itemsShopInfo;
}
public class APIResLivesInfo : APIResponse{
	public ItemsShopInfo itemsShopInfo;
}
