-- Rule-set catalog shipped with the desktop program (Assets/rules.db is built from this file) and
-- served by the stand-in API server (stubs/ApiServer). Build:
--   rm -f ObneRix.Desktop/Assets/rules.db
--   sqlite3 ObneRix.Desktop/Assets/rules.db < ObneRix.Desktop/Assets/rules.sql
-- serverId is the id the API uses for a rule set (rule_id / id). img is NULL: no icon art yet.
CREATE TABLE rule_set_catalog (
    id INTEGER PRIMARY KEY,
    serverId INTEGER NOT NULL,
    name TEXT NOT NULL,
    displayName TEXT NOT NULL,
    category TEXT NOT NULL,
    url TEXT,
    hash TEXT,
    img TEXT,
    keywords TEXT,
    displayOrder INTEGER NOT NULL DEFAULT 0
);

INSERT INTO rule_set_catalog (id, serverId, name, displayName, category, url, hash, img, keywords, displayOrder) VALUES
 (1, 1001, 'geosite-google',    'Google',    'geosite', 'https://obnerix.example/rule-set/geosite-google.srs',    '3fa1c2d4', NULL, 'google search gmail', 1),
 (2, 1002, 'geosite-youtube',   'YouTube',   'geosite', 'https://obnerix.example/rule-set/geosite-youtube.srs',   '7b2e90a1', NULL, 'youtube video streaming', 2),
 (3, 1003, 'geosite-netflix',   'Netflix',   'geosite', 'https://obnerix.example/rule-set/geosite-netflix.srs',   'c41d5e08', NULL, 'netflix video streaming', 3),
 (4, 1004, 'geosite-github',    'GitHub',    'geosite', 'https://obnerix.example/rule-set/geosite-github.srs',    '9e07f3b6', NULL, 'github git code developer', 4),
 (5, 1005, 'geosite-telegram',  'Telegram',  'geosite', 'https://obnerix.example/rule-set/geosite-telegram.srs',  '15ab6c7d', NULL, 'telegram chat messenger', 5),
 (6, 1006, 'geosite-openai',    'OpenAI',    'geosite', 'https://obnerix.example/rule-set/geosite-openai.srs',    'e2f48a93', NULL, 'openai chatgpt ai', 6),
 (7, 1007, 'geosite-apple',     'Apple',     'geosite', 'https://obnerix.example/rule-set/geosite-apple.srs',     '58c0d1e2', NULL, 'apple icloud itunes', 7),
 (8, 1008, 'geosite-microsoft', 'Microsoft', 'geosite', 'https://obnerix.example/rule-set/geosite-microsoft.srs', 'a6b7c8d9', NULL, 'microsoft windows office', 8),
 (9, 1009, 'geosite-twitter',   'Twitter',   'geosite', 'https://obnerix.example/rule-set/geosite-twitter.srs',   '0d1e2f3a', NULL, 'twitter x social', 9),
 (10, 1010, 'geosite-facebook', 'Facebook',  'geosite', 'https://obnerix.example/rule-set/geosite-facebook.srs',  '4b5c6d7e', NULL, 'facebook meta instagram social', 10),
 (11, 1011, 'geosite-spotify',  'Spotify',   'geosite', 'https://obnerix.example/rule-set/geosite-spotify.srs',   '8f9a0b1c', NULL, 'spotify music streaming', 11),
 (12, 1012, 'geosite-cn',       'China Sites', 'geosite', 'https://obnerix.example/rule-set/geosite-cn.srs',      'd2e3f4a5', NULL, 'china cn mainland domestic', 12),
 (13, 2001, 'geoip-cn',         'China IPs',          'geoip', 'https://obnerix.example/rule-set/geoip-cn.srs',       '6a7b8c9d', NULL, 'china cn mainland ip', 1),
 (14, 2002, 'geoip-us',         'United States IPs',  'geoip', 'https://obnerix.example/rule-set/geoip-us.srs',       'b0c1d2e3', NULL, 'united states us america ip', 2),
 (15, 2003, 'geoip-jp',         'Japan IPs',          'geoip', 'https://obnerix.example/rule-set/geoip-jp.srs',       'f4a5b6c7', NULL, 'japan jp ip', 3),
 (16, 2004, 'geoip-telegram',   'Telegram IPs',       'geoip', 'https://obnerix.example/rule-set/geoip-telegram.srs', '1c2d3e4f', NULL, 'telegram chat ip', 4),
 (17, 2005, 'geoip-netflix',    'Netflix IPs',        'geoip', 'https://obnerix.example/rule-set/geoip-netflix.srs',  '5a6b7c8d', NULL, 'netflix streaming ip', 5),
 (18, 2006, 'geoip-google',     'Google IPs',         'geoip', 'https://obnerix.example/rule-set/geoip-google.srs',   '9e0f1a2b', NULL, 'google ip', 6),
 (19, 2007, 'geoip-private',    'Private Networks',   'geoip', 'https://obnerix.example/rule-set/geoip-private.srs',  '3c4d5e6f', NULL, 'private lan local intranet ip', 7),
 (20, 2008, 'geoip-de',         'Germany IPs',        'geoip', 'https://obnerix.example/rule-set/geoip-de.srs',       '7a8b9c0d', NULL, 'germany de deutschland ip', 8);
