-- The tables the program reads and writes, with only the columns it uses.
CREATE TABLE IF NOT EXISTS fd_webs (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    rooturl VARCHAR(255) NOT NULL,
    lanmu_id INT NOT NULL,
    is_needed_webtype_list INT NOT NULL DEFAULT 0,
    is_jingqu_or_mohu INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS fd_infopages (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    webid INT NOT NULL,
    url VARCHAR(1000) NOT NULL,
    count404 INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS fd_urls (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    webid INT NOT NULL,
    url VARCHAR(1000) NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS fd_innerlinks (
    link_from_url_id INT NOT NULL,
    ur_id INT NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- panduan_method names the ScriptingContext.DynamicClass rule that decides whether a site title
-- still belongs to the 栏目.
CREATE TABLE IF NOT EXISTS fd_lanmu (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    panduan_method VARCHAR(100) NOT NULL
) DEFAULT CHARSET=utf8mb4;
